/*
 * Describes the JSON reply envelope. Every reply has Result and Status, and the subclasses add a
 * typed payload or error detail. Callers read Status.Code from the base type, then parse the same
 * text again into the matching subclass.
 */
using Bridario.MobileApp.Client.Shared.Enums;
using System;

namespace Bridario.MobileApp.Client.Infrastructure.API.Models
{
    public class Response
    {
        public ResponseResult Result { get; set; }
        public StatusCode Status { get; set; }
    }

    public class GlobalResponse<T>: Response
    {
        public T Object { get; set; } 
    }

    public class SimpleErrorResponse : Response
    {
        public string MsgException { get; set; }
    }

    public class DetailedErrorResponse: Response
    {
        public ResponseException Exception { get; set; }
    }

    public class ResponseException
    {
        public string Message { get; set; }
        public string AdditionalMessage { get; set; }
    }

    public class StatusCode
    {
        /// <summary>
        /// The chat controller methods compare this against 200 and 500.
        /// </summary>
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
