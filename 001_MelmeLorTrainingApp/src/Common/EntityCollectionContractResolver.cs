/*
 * A Json.NET contract resolver that hides every member carrying a TypeContainedAttribute from the
 * LLBLGen ORM support classes. Such members are neither written during serialization nor set
 * during deserialization, and all other members keep the default contract.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MelmeLor.Training.App.Common
{
    public class EntityCollectionContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member,
            MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // The attribute is matched by its full type name, ignoring case, so this code needs no
            // reference to the ORM assembly.
            var tca = member.GetCustomAttributes()
                            .FirstOrDefault(x => x.GetType()
                                                  .FullName.Equals(
                                                      "SD.LLBLGen.Pro.ORMSupportClasses.TypeContainedAttribute",
                                                      StringComparison.OrdinalIgnoreCase));
            if (tca != null)
            {
                //不序列化,且不参与反序列化 
                property.Writable = false;
                property.Readable = false;
                return property;
            }

            return property;
        }
    }
}
