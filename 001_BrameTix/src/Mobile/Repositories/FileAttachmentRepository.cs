/*
 * Client-side calls for file attachments: upload, list, fetch, delete and a branch storage total,
 * each a single POST of a nested request DTO through the shared JSON client from Repository. Each
 * request class's Route attribute names the endpoint, and its IReturn type fixes what the matching
 * method's task yields, so the two must change together. Attachments are looked up by InstanceId
 * plus InstanceType, and single files by FileAttachmentId.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BrameTix.Api.Services;
using BrameTix.Interfaces.Models.FileAttachment;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class FileAttachmentRepository : Repository
    {
        public Task UploadFile(UploadFileRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<IEnumerable<FileAttachment>> GetAttachmentsForInstance(GetAttachmentsForInstanceRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<IEnumerable<FileAttachment>> GetPublicAllowedImages(GetPublicAllowedImagesRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<FileAttachmentData> GetFile(GetFileRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task DeleteFile(DeleteFileRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// The total comes back as a wrapped nullable decimal. The request has no fields, so the
        /// only context sent is the session and, when set, the X-BranchKey header added by
        /// Repository.
        /// </summary>
        public Task<ValueTypeResult<decimal?>> GetTotalFilesizeForBranch(GetTotalFilesizeForBranchRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// The file travels as the Stream property of a posted DTO, together with Filename and
        /// MimeType. Nothing here disposes the stream, so the caller keeps ownership of it and must
        /// close it after the task completes.
        /// </summary>
        [Route("/api/FileAttachment/UploadFile")]
        public class UploadFileRequest : IReturnVoid
        {
            public Stream Stream { get; set; }

            public int InstanceId { get; set; }

            public bool Overwrite { get; set; }

            public string InstanceType { get; set; }

            public string Filename { get; set; }

            public string MimeType { get; set; }
        }

        [Route("/api/FileAttachment/GetAttachmentsForInstance")]
        public class GetAttachmentsForInstanceRequest : IReturn<IEnumerable<FileAttachment>>
        {
            public int InstanceId { get; set; }

            public string InstanceType { get; set; }
        }

        /// <summary>
        /// Each Include flag is an independent boolean that stays false unless set, so a caller
        /// must switch on every category it wants.
        /// </summary>
        [Route("/api/FileAttachment/GetPublicAllowedImages")]
        public class GetPublicAllowedImagesRequest : IReturn<IEnumerable<FileAttachment>>
        {
            public bool IncludeBranch { get; set; }

            public bool IncludeAchievements { get; set; }

            public bool IncludeInstructors { get; set; }

            public bool IncludeProducts { get; set; }
        }

        /// <summary>
        /// GetFile is the only call here that returns one file by id, and it yields
        /// FileAttachmentData rather than the FileAttachment items returned by the listing calls.
        /// </summary>
        [Route("/api/FileAttachment/GetFile")]
        public class GetFileRequest : IReturn<FileAttachmentData>
        {
            public int FileAttachmentId { get; set; }
        }

        [Route("/api/FileAttachment/DeleteFile")]
        public class DeleteFileRequest : IReturnVoid
        {
            public int FileAttachmentId { get; set; }
        }

        [Route("/api/FileAttachment/GetTotalFilesizeForBranch")]
        public class GetTotalFilesizeForBranchRequest : IReturn<ValueTypeResult<decimal?>>
        {
        }
    }
}
