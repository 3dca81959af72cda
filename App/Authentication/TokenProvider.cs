/*
 * Stores a caller-supplied delegate that produces an authentication result from
 * Microsoft.Identity.Client.
 */
using System;
using Microsoft.Identity.Client;

namespace App.Authentication
{
    internal class TokenProvider
    {
        private Func<AuthenticationResult> tokenFactory;

        /// <summary>
        /// The factory is stored as given, without being invoked or checked for null.
        /// </summary>
        public TokenProvider(Func<AuthenticationResult> tokenFactory)
        {
            this.tokenFactory = tokenFactory;
        }
    }
}
