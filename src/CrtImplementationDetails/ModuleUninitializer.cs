/*
 * Keeps a stack of EventHandler callbacks and runs them all when the app domain unloads or the
 * process exits. The static constructor creates the lock and then the single instance, whose
 * constructor subscribes to both events. AddHandler pushes handlers under the lock.
 * SingletonDomainUnload walks the stack under the same lock, so handlers run newest first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace CrtImplementationDetails
{
	internal class ModuleUninitializer : Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref flag);
				// Prepares the handler for a constrained execution region before it is stored, so
				// it can be invoked during shutdown.
				RuntimeHelpers.PrepareDelegate(handler);
				base.Push(handler);
			}
			finally
			{
				// Enter sets the flag only once the lock is actually held, so Exit runs only after
				// a successful Enter.
				if (flag)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The lock is created before the instance, because every AddHandler call locks on it.
			@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler eventHandler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			// Both events go to the same method. If both fire, every handler runs twice, since the
			// stack is not cleared.
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[PrePrepareMethod, SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref flag);
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					// A Stack enumerates from the top, so the handler pushed last runs first.
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current).Invoke(source, arguments);
					}
				}
				finally
				{
					IEnumerator enumerator1 = enumerator;
					IDisposable disposable = enumerator1 as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
}
