/*
 * Media Center entry point for the add-in. Initialize clears a manual-reset event and Uninitialize
 * sets it. Launch loads settings and initialises a MediaBrowserService with the address built from
 * AppSettings.BasePort, and may show a success dialog. It then blocks on that event until
 * Uninitialize runs, and only afterwards marks the host single-instance and starts the Application
 * wrapper. Exceptions inside the three methods' try blocks are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using MediaBrowserWS.Service;
using MediaBrowserWS.Code;
using MediaBrowserWS.Logging;



namespace MediaBrowserWS
{
	public class MyAddIn : IAddInModule, IAddInEntryPoint
	{
		private EventWaitHandle m_waitHandle = new ManualResetEvent(false);
		public void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo)
		{
			try
			{
				m_waitHandle.Reset();
			}
			catch (Exception ex)
			{
				Logger.Instance.LogMessage("Error initialising addin; ERROR: {0}", ex.Message);
				throw;
			}
		}

		public void Uninitialize()
		{
			try
			{
				m_waitHandle.Set();
			}
			catch (Exception innerException)
			{
				Logger.Instance.LogMessage("Error uninitialising addin; ERROR: {0}", innerException.Message);
				throw;
			}               
		} 
		public void Launch(AddInHost host)
		{
			AppSettings.Initialise();
			Logger.Instance.LogMessage("Attempting service start");
			try
			{
				MediaBrowserService svc = new MediaBrowserService();
				
				svc.Initialise(AppSettings.Address(GetPort()));
				if (AppSettings.ShowLoadSuccess)
				{
					// The last argument is the dialog timeout handed to
					// MediaCenterEnvironment.Dialog.
					ShowDialog(host, "Success loading MediaBrowser Web Service", 2);
				}
				Logger.Instance.LogMessage("Success loading service");

				//make sure we are the only object allowed to use the MCE resources
				m_waitHandle.WaitOne();

				// Reached only after Uninitialize sets the event; until then the thread that
				// called Launch stays blocked on WaitOne.
				if ((host != null) && (host.ApplicationContext != null))
				{
					host.ApplicationContext.SingleInstance = true;
				}

				Application app = new Application(host);
				
				//lets start her up
				app.Start();

				Logger.Instance.LogMessage("Plugin successfully loaded");

			}
			catch (Exception e)
			{
				Logger.Instance.LogMessage(e.Message);
				throw;
			}
		}

		private int GetPort()
		{
			return AppSettings.BasePort;
		}

		public static void ShowDialog(AddInHost host, string strClickedText, int timeout)
		{
			bool modal = true;
			string strCaption = Resources.DialogCaption;

			if (host != null)
			{
				// Modal with a single OK button, and the result callback ignores the choice; with
				// a null host nothing is shown at all.
				host.MediaCenterEnvironment.Dialog(strClickedText, strCaption, new DialogButtons[] { DialogButtons.Ok }, timeout, modal, null, dialogResult => 
					{ 
						return; 
					});
			}
			return;
		}
	}
}
