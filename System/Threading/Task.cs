/*
 * Wraps a delegate that produces an authentication result by storing it in a private field.
 */
using System;
using System.Threading.Tasks;

namespace System.Threading
{
    class Task
    {
        Func<Microsoft.Identity.Client.AuthenticationResult> p;

        public Task(Func<Microsoft.Identity.Client.AuthenticationResult> p)
        {
            
            this.p = p;
        }
    }
}
