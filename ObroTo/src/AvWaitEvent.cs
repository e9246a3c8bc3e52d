/*
 * Wraps an AutoResetEvent so one waiter is released either by Set or by a one-shot timer that also
 * raises the timeout flag.
 */
using System.Threading;

namespace ObroTo
{
	/// <summary>
	/// Summary description for AvWaitEvent.
	/// </summary>
	public class AvWaitEvent
	{
		protected AutoResetEvent mEvent = new AutoResetEvent(false);
		protected bool m_bTimeOutOccured = false;
		protected Timer m_Timer = null;
		public AvWaitEvent()
		{

		}

		public bool WaitOne()
		{
			return mEvent.WaitOne();
		}

		public bool WaitOne(int timeout)
		{
			return WaitOne(timeout, false);
		}
		
		public bool WaitOne(int millisecondsTimeout, bool exitContext)
		{
			bool res = false;
			res = mEvent.WaitOne(millisecondsTimeout, exitContext);
			return res;
		}

		protected void StartTimeoutCheck(int timeout)
		{
			// The first call arms the timer for timeout milliseconds; any later call fires the
			// timeout at once.
			if(m_Timer == null)
				m_Timer = new Timer(new TimerCallback(OnTimeOut), this, timeout, -1);
			else
				OnTimeOut(this);
		}
		public void OnTimeOut(object state)
		{
			m_bTimeOutOccured = true;
			mEvent.Set();
		}


		public void Set()
		{
			mEvent.Set();
		}
	}
}
