/*
 * A pool processor that owns one database connection for its lifetime. The constructor stores the
 * creator and starts processing, OnStart obtains the connection from that creator, and OnStop
 * closes and disposes it. BeginTransaction and CreateCommand both work on that connection and
 * throw if it never opened.
 */
using System.Data;
using System.Data.OleDb;

using ObroTo.Asynchronous;

namespace ObroTo.Storage.Database
{
public class RalroroDatabaseConnection : AsyncRequestProcessor
{
	private IDbConnection mDatabaseConnection = null;
	private IRalroroDatabaseConnectionCreator mConnectionCreator = null;

    public RalroroDatabaseConnection(System.Collections.ArrayList requestList, IRalroroDatabaseConnectionCreator creator):base(requestList, false)
    {
		mConnectionCreator = creator;
		// Processing starts at the end of construction, so the creator must be assigned before
		// this call.
		Start();
	}

	public IDbConnection Connection
	{
		get{return mDatabaseConnection;}
	}

	private void OpenDatabaseConnection()
	{
		if(mConnectionCreator != null)
		{
			// Exceptions from the creator, such as a missing database file, propagate out of
			// OnStart and leave the connection null.
			mDatabaseConnection = mConnectionCreator.CreateDatabaseConnection();
		}
		else
		{
			LanneTro.WriteLine("No DatabaseConnectionCreator specified.", "info");
		}
	}

	private void CloseDatabaseConnection()
	{
		if(mDatabaseConnection != null)
		{
			mDatabaseConnection.Close();
			if(mDatabaseConnection != null)
			{
				mDatabaseConnection.Dispose();
			}
            mDatabaseConnection = null;
		}
	}

    public IDbTransaction BeginTransaction()
    {
        return Connection.BeginTransaction();
    }

    public IDbCommand CreateCommand()
    {
        IDbCommand cmd = Connection.CreateCommand();
        cmd.Connection = Connection;
        return cmd;
    }

	protected override void OnStart()
	{
		OpenDatabaseConnection();

		LanneTro.WriteLine("RalroroDatabaseConnection Started", "thread");
	}

	protected override void OnStop()
	{
		CloseDatabaseConnection();

		LanneTro.WriteLine("RalroroDatabaseConnection Stopped", "thread");
	}
}
}
