/*
 * An HttpClientHandler subclass whose SendAsync only forwards to the base handler and returns its
 * response unchanged.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace MelmeLor.Training.App.Common
{
    public class FFHttpMessageHandler : HttpClientHandler
    {
        public FFHttpMessageHandler()
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            return response;
        }
    }
}
