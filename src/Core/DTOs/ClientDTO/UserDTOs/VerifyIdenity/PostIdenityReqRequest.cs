/*
 * Holds two pictures as byte arrays, not URI strings, together with the user id.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.VerifyIdenity
{
    public class PostIdenityReqRequest
    {
        public byte[] Picture1URI { get; set; }
        public byte[] Picture2URI { get; set; }
        public Guid UserId { get; set; }
    }
}
