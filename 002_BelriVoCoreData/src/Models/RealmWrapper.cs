/*
 * Wraps one Realm instance and passes its reads, writes, adds, finds and removals through
 * RealmExceptionHandler.Do, each with its own failure message. Static counters shared by all
 * wrappers track two things: how many wrappers are currently live, and how many writes have begun
 * since the last ClearCount. Callers can poll NeedCompaction against CompactionLimit and call
 * ClearCount afterwards. Disposal lowers the live count once and closes the Realm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Realms;

namespace BelriVo.Core.Data.Models
{
	public class RealmWrapper : IDisposable
	{
		/// <summary>
		/// Threshold for the write tally. NeedCompaction compares with "greater than", so after 500
		/// writes it returns false and after the 501st it returns true.
		/// </summary>
		public static readonly int CompactionLimit = 500;

		/// <summary>
		/// Guards sRefCount only; sUpdateCount is updated through Interlocked instead.
		/// </summary>
		private static object sLock { get; } = new object();

		/// <summary>
		/// Shared by every wrapper. BeginWrite and Write raise it, while Add, Remove and RemoveAll
		/// do not, and only ClearCount resets it.
		/// </summary>
		private static long sUpdateCount = 0L;

		/// <summary>
		/// Number of wrappers that have been constructed and not yet disposed or finalized.
		/// </summary>
		private static int sRefCount = 0;

		private Realm _realm { get; }

		private bool _disposed { get; set; }

		public RealmWrapper( Realm realm )
		{
			_realm = realm;

			lock( sLock )
			{
				sRefCount++;
			}
		}

		public static bool NeedCompaction()
		{
			// Interlocked.Read keeps the 64-bit read atomic even where a plain long read could
			// tear.
			return System.Threading.Interlocked.Read( ref sUpdateCount ) > CompactionLimit;
		}

		public static void ClearCount()
		{
			System.Threading.Interlocked.Exchange( ref sUpdateCount, 0L );
		}

		private void IncrementCount()
		{
			System.Threading.Interlocked.Increment( ref sUpdateCount );
		}

		public static int GetRefCount()
		{
			lock( sLock )
			{
				return sRefCount;
			}
		}

		public string GetRealmFilePath()
		{
			return _realm.Config.DatabasePath;
		}


		public IQueryable<T> All<T>() where T : RealmObject
		{
			return RealmExceptionHandler.Do( "Can't get data.", () => _realm.All<T>() );
		}

		public Transaction BeginWrite()
		{
			return RealmExceptionHandler.Do( "Can't begin transaction.", () => {
				// The count rises before the transaction opens, so a BeginWrite that then throws
				// is still counted.
				IncrementCount();
				return _realm.BeginWrite();
			} );
		}

		public void Write( Action action )
		{
			RealmExceptionHandler.Do( "Can't write data.", () => {
				IncrementCount();
				_realm.Write(action);
			} );
		}

		public T Add<T>( T obj, bool update = false ) where T : RealmObject
		{
			return RealmExceptionHandler.Do( "Can't add data.", () => _realm.Add( obj, update ) );
		}

		public T Find<T>( long? primaryKey ) where T : RealmObject
		{
			return RealmExceptionHandler.Do( "Can't find data.", () => _realm.Find<T>( primaryKey ) );
		}

		public T Find<T>( string primaryKey ) where T : RealmObject
		{
			return RealmExceptionHandler.Do( "Can't find data.", () => _realm.Find<T>( primaryKey ) );
		}

		public void Remove( RealmObject obj )
		{
			RealmExceptionHandler.Do( "Can't remove data.", () => _realm.Remove( obj ) );
		}

		public void RemoveAll<T>() where T : RealmObject
		{
			RealmExceptionHandler.Do( "Can't remove data.", () => _realm.RemoveAll<T>() );
		}


		#region IDisposable Support

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected void Dispose( bool disposing )
		{
			// The flag stops repeated Dispose calls from lowering sRefCount more than once.
			if( _disposed )
			{
				return;
			}
			_disposed = true;

			lock( sLock )
			{
				sRefCount--;
			}

			// On the finalizer path (disposing is false) the Realm is not touched, because other
			// managed objects may already be finalized; only the shared count is corrected.
			if( disposing )
			{
				_realm.Dispose();
			}
		}

		~RealmWrapper()
		{
			Dispose( false );
		}

		#endregion IDisposable Support
	}
}
