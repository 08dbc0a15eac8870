using UnityEngine;
using System.Threading;
using Data;
using System.Collections.Generic;

public class DBAsset
{
	public DBAsset(string _dbName)
	{
		
	}
}

public class DBAssetFactory
{
	public delegate void ExecDB();
	public static event ExecDB execEvents;
	private List<DBAsset> dbAssets = new List<DBAsset>();
	private Thread thread;
	private bool isRunning = false;
	private static DBAssetFactory instance;
	public static DBAssetFactory Instance
	{
		get
		{
			if (instance == null)
				instance = new DBAssetFactory();
			return instance;
		}
	}
	
	private DBAssetFactory()
	{
	
	}
	
	public DBAsset createDBAsset(string dbName)
	{
		DBAsset asset = new DBAsset(dbName);
		dbAssets.Add(asset);
		return asset;
	}
	
	public void startThread()
	{
		isRunning = true;
		thread = new Thread(new ThreadStart(run));
		thread.Start();
	}
	
	/// <summary>
	/// Every 100 ms, the queued table jobs are taken from the queue and run once. An exception is
	/// logged and the loop keeps going.
	/// </summary>
	private void run()
	{
		while(isRunning)
		{
			try
			{
				// The queue is taken before it runs, so a job added meanwhile waits for the next
				// pass and a job that throws is not run again.
				ExecDB jobs = Interlocked.Exchange(ref execEvents, null);
				if (jobs != null)
				{
					jobs();
				}

				Thread.Sleep(100);
			}
			catch(System.Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
		// Jobs queued while the last sleep ran, such as the saves made on quit, are still written.
		if (execEvents != null)
		{
			execEvents();
			execEvents = null;
		}
	}
	
	public void releaseDBAsset(DBAsset db)
	{
		
	}
	
	/// <summary>
	/// Blocks the caller until the worker leaves its loop, which can take up to one 100 ms sleep.
	/// </summary>
	public void releaseAll()
	{
		isRunning = false;
		while(thread.IsAlive)
		{
			Thread.Sleep(1);
		}
	}
	

}
