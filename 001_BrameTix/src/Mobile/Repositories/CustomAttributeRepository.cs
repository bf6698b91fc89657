/*
 * Wraps three custom-attribute endpoints for the mobile client. Each public method posts its
 * nested request object through the client inherited from Repository, and the Route attribute on
 * that request type supplies the URL path. Validating and saving return no data, and fetching
 * returns the attribute list, so any server error reaches the caller only as an exception from the
 * awaited task.
 */
using BrameTix.Interfaces.Models.CustomAttribute;
using ServiceStack;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrameTix.Mobile.Repositories
{
    public class CustomAttributeRepository : Repository
    {
        public Task ValidateAttributes(ValidateAttributesRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task SaveAttributes(SaveAttributesRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<List<CustomAttribute>> GetAttributes(GetAttributesRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Target, GroupName and the nullable Id say which attributes the values are checked
        /// against, and Id may be left null.
        /// </summary>
        [Route("/api/CustomAttribute/ValidateAttributes")]
        public class ValidateAttributesRequest : IReturnVoid
        {
            public CustomAttributeTarget Target { get; set; }

            public List<CustomAttributeValue> CustomAttributeValues { get; set; }

            public string GroupName { get; set; }

            public int? Id { get; set; }
        }

        /// <summary>
        /// Unlike validation, saving takes a required Id with the values and no Target or
        /// GroupName, so the caller must already know the instance being saved.
        /// </summary>
        [Route("/api/CustomAttribute/SaveAttributes")]
        public class SaveAttributesRequest : IReturnVoid
        {
            public int Id { get; set; }

            public List<CustomAttributeValue> CustomAttributeValues { get; set; }
        }

        /// <summary>
        /// Flags and IsMemberFacing are sent unchanged with the request, and nothing in this class
        /// interprets them.
        /// </summary>
        [Route("/api/CustomAttribute/GetAttributes")]
        public class GetAttributesRequest : IReturn<List<CustomAttribute>>
        {
            public CustomAttributeTarget Target { get; set; }

            public CustomAttributeModeFlags Flags { get; set; }

            public bool IsMemberFacing { get; set; }

            public string GroupName { get; set; }

            public int? Id { get; set; }
        }
    }
}
