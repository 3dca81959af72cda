/*
 * Wraps a delegate that produces an AuthenticationResult; the constructor stores it and nothing in
 * this class calls it.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Identity.Client;
using TaskCreationOptions=System.Threading.Tasks.TaskCreationOptions;

namespace System.Threading;

internal class Task
{
	private Func<AuthenticationResult> p;

	public Task(Func<AuthenticationResult> p)
	{
		this.p = p;
	}
}
