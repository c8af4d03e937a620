namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// Id and name pair taken from a scan result.
    /// </summary>
    public class ScanResultDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string Name { get; set; }
    }
}
