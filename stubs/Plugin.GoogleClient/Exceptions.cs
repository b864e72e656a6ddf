// Stand-in for the Plugin.GoogleClient package (not served here): the sign-in errors the app
// catches, all derived from GoogleClientBaseException.
using System;

namespace Plugin.GoogleClient
{
    public class GoogleClientBaseException : Exception
    {
        public GoogleClientBaseException(string message) : base(message)
        {
        }
    }

    public class GoogleClientSignInNetworkErrorException : GoogleClientBaseException
    {
        public GoogleClientSignInNetworkErrorException() : base("Google sign-in: network error")
        {
        }
    }

    public class GoogleClientSignInCanceledErrorException : GoogleClientBaseException
    {
        public GoogleClientSignInCanceledErrorException() : base("Google sign-in cancelled by the user")
        {
        }
    }

    public class GoogleClientSignInInvalidAccountErrorException : GoogleClientBaseException
    {
        public GoogleClientSignInInvalidAccountErrorException() : base("Google sign-in: invalid account (SIGNIN_ACCOUNT must be \"id;email;first name;last name\")")
        {
        }
    }

    public class GoogleClientSignInInternalErrorException : GoogleClientBaseException
    {
        public GoogleClientSignInInternalErrorException() : base("Google sign-in: internal error")
        {
        }
    }

    public class GoogleClientNotInitializedErrorException : GoogleClientBaseException
    {
        public GoogleClientNotInitializedErrorException() : base("Google sign-in: client not initialized")
        {
        }
    }
}
