/*
 * Exposes the member endpoints as typed POST calls. Each nested request class fixes its route with
 * Route and its reply type with IReturn<T>, and the matching method passes it to the inherited
 * Client's PostAsync and returns that task unawaited. Members can be fetched by numeric id, by
 * Guid key or by membership number, either one at a time or as a sequence. Other calls check a
 * membership number, check a card's validity on a date, list members for access control, and send
 * or redeem a code for a phone number. No state is kept between calls, and no call order is
 * enforced here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrameTix.Api.Services;
using BrameTix.Interfaces.Models.Member;
using ServiceStack;
using AccessControlMembers = BrameTix.Interfaces.Models.Member.AccessControlMembers;

namespace BrameTix.Mobile.Repositories
{
    public class MemberRepository : Repository
    {
        [Route("/api/Member/GetMember")]
        public class GetMemberRequest : IReturn<Member>
        {
            public int MemberId { get; set; }
        }

        /// <summary>
        /// Gets the specified member.
        /// </summary>
        public Task<Member> GetMember(GetMemberRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Member/GetMemberByKey")]
        public class GetMemberByKeyRequest : IReturn<Member>
        {
            public Guid MemberKey { get; set; }
        }

        /// <summary>
        /// Gets the specified member.
        /// </summary>
        /// <param name="request">The request.</param>
        public Task<Member> GetMemberByKey(GetMemberByKeyRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Member/GetMemberByMembershipNumber")]
        public class GetMemberByMembershipNumberRequest : IReturn<Member>
        {
            public string MembershipNumber { get; set; }
        }

        /// <summary>
        /// Gets the member object by membership number
        /// </summary>
        public Task<Member> GetMemberByMembershipNumber(GetMemberByMembershipNumberRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Has the same single field as GetMemberByMembershipNumberRequest but replies with a
        /// sequence of Member rather than one.
        /// </summary>
        [Route("/api/Member/GetMembersByMembershipNumber")]
        public class GetMembersByMembershipNumberRequest : IReturn<IEnumerable<Member>>
        {
            public string MembershipNumber { get; set; }
        }

        public Task<IEnumerable<Member>> GetMembersByMembershipNumber(GetMembersByMembershipNumberRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// The reply wraps a nullable int, so an empty value inside the result is a possible answer
        /// that callers must handle.
        /// </summary>
        [Route("/api/Member/VerifyMemberMembershipNumber")]
        public class VerifyMemberMembershipNumberRequest : IReturn<ValueTypeResult<int?>>
        {
            public string MembershipNumber { get; set; }
        }

        public Task<ValueTypeResult<int?>> VerifyMemberMembershipNumber(VerifyMemberMembershipNumberRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// AttendanceDate is a non-nullable DateTime, so a request built without setting it carries
        /// default(DateTime), which is 0001-01-01.
        /// </summary>
        [Route("/api/Member/IsValidMembership")]
        public class IsValidMembershipRequest : IReturn<ValueTypeResult<bool>>
        {
            public DateTime AttendanceDate { get; set; }

            public string CardNumber { get; set; }
        }

        /// <summary>
        /// Gets if the membership is valid for the given date.
        /// </summary>
        public Task<ValueTypeResult<bool>> IsValidMembership(IsValidMembershipRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Both filters are nullable, so either may be left unset.
        /// </summary>
        [Route("/api/Member/GetMembersForAccessControl")]
        public class GetMembersForAccessControlRequest : IReturn<AccessControlMembers>
        {
            /// <summary>
            /// Gets or sets the member id.
            /// </summary>
            /// <value>
            /// The member id.
            /// </value>
            public int? MemberId { get; set; }

            /// <summary>
            /// Gets or sets the date.
            /// </summary>
            /// <value>
            /// The date.
            /// </value>
            public DateTime? Date { get; set; }
        }

        public Task<AccessControlMembers> GetMembersForAccessControl(GetMembersForAccessControlRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// This variant takes a single Identifier string, whereas
        /// SendMemberCodeForPhoneNumberRequest takes AppName, Code and Number as separate fields;
        /// both reply with a wrapped bool.
        /// </summary>
        [Route("/api/Member/SendMemberCodeForPhoneNumberEx")]
        public class SendMemberCodeForPhoneNumberExRequest : IReturn<ValueTypeResult<bool>>
        {
            public string Identifier { get; set; }
        }

        public Task<ValueTypeResult<bool>> SendMemberCodeForPhoneNumberEx(SendMemberCodeForPhoneNumberExRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Member/SendMemberCodeForPhoneNumber")]
        public class SendMemberCodeForPhoneNumberRequest : IReturn<ValueTypeResult<bool>>
        {
            public string AppName { get; set; }

            public string Code { get; set; }

            public string Number { get; set; }
        }

        public Task<ValueTypeResult<bool>> SendMemberCodeForPhoneNumber(SendMemberCodeForPhoneNumberRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// VerificationCode is an int, so leading zeros are not kept: a code typed as 0042 goes out
        /// as 42.
        /// </summary>
        [Route("/api/Member/GetMemberTokensForPhoneNumber")]
        public class GetMemberTokensForPhoneNumberRequest : IReturn<string[]>
        {
            public int VerificationCode { get; set; }

            public string Code { get; set; }

            public string Number { get; set; }
        }

        public Task<string[]> GetMemberTokensForPhoneNumber(GetMemberTokensForPhoneNumberRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Has the same fields as GetMemberTokensForPhoneNumberRequest plus AppName, under its own
        /// route; both return the token strings as an array.
        /// </summary>
        [Route("/api/Member/GetMemberTokensForPhoneNumberV2")]
        public class GetMemberTokensForPhoneNumberV2Request : IReturn<string[]>
        {
            public int VerificationCode { get; set; }
            public string AppName { get; set; }
            public string Code { get; set; }
            public string Number { get; set; }
        }

        public Task<string[]> GetMemberTokensForPhoneNumberV2(GetMemberTokensForPhoneNumberV2Request request)
        {
            return Client.PostAsync(request);
        }
    }
}
