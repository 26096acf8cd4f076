using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;

using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// Keeps at most MaxOpenPages page images open. InitCommon registers a page whose image is
	/// already closed into its page file. Every later Register comes from Page.Handle under the
	/// page's lock: it reopens the page file when hpage is zero and marks the page as used last.
	/// While more pages are open than the limit, the least recently used are closed with
	/// kRecClosePageFile, which saves them, then freed, and their hpage zeroed. A page is closed
	/// only when its lock is free: one locked by another thread is in use there, and one locked by
	/// the calling thread, such as the page being registered, may have its handle in use further
	/// up the stack. Such a page stays open and the next one is tried. The cache lock is never held
	/// while waiting for a page lock, so it cannot deadlock with a thread that holds page locks.
	/// </summary>
	internal static class PageCache
	{
		private const int MaxOpenPages = 8;

		private static readonly object sync = new object();

		/// <summary>
		/// Every registered page. The table holds its pages weakly, so a page that was never
		/// disposed can still be finalized while its image is closed.
		/// </summary>
		private static readonly ConditionalWeakTable<Page, object> registered = new ConditionalWeakTable<Page, object>();

		/// <summary>
		/// The pages whose hpage is open, least recently used first.
		/// </summary>
		private static readonly LinkedList<Page> open = new LinkedList<Page>();

		[SecuritySafeCritical]
		internal static void Register( Page page )
		{
			lock( sync )
			{
				object value = null;
				// The first registration, from InitCommon, only records the page; its image stays
				// in the page file until a handle is asked for.
				if( !registered.TryGetValue( page, out value ) )
				{
					registered.Add( page, sync );
					return;
				}

				// The engine's recorded error is restored at the end, as in InitCommon, so this
				// housekeeping does not replace what the caller last saw. If a check throws, it is
				// not restored.
				RECERR err = Engine.RECERR;
				if( page.hpage == IntPtr.Zero )
				{
					CSDKException.Check( Engine.kRecOpenPageFile( page.Settings.settingID, page.tempFileName, out page.hpage ), true );
				}
				open.Remove( page );
				open.AddLast( page );

				LinkedListNode<Page> node = open.First;
				while( open.Count > MaxOpenPages && node != null )
				{
					LinkedListNode<Page> next = node.Next;
					Page victim = node.Value;
					if( !Monitor.IsEntered( victim ) && Monitor.TryEnter( victim ) )
					{
						try
						{
							open.Remove( node );
							CSDKException.Check( Engine.kRecClosePageFile( victim.Settings.settingID, victim.hpage ), true );
							CSDKException.Check( RecAPI.kRecFreeImg( victim.hpage ), true );
							victim.hpage = IntPtr.Zero;
						}
						finally
						{
							Monitor.Exit( victim );
						}
					}
					node = next;
				}
				Engine.RECERR = err;
			}
		}

		/// <summary>
		/// Drops the page from the cache. Its handle, if open, is left to the caller, Dispose, to
		/// close.
		/// </summary>
		[SecuritySafeCritical]
		internal static void Unregister( Page page )
		{
			lock( sync )
			{
				registered.Remove( page );
				open.Remove( page );
			}
		}
	}
}
