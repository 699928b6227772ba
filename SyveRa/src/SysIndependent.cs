/*
 * Provides Android implementations of platform services: network status, trial state, opening web
 * or store pages, and naming the OS. Several of these members are empty or return fixed values.
 */
using System;
using Microsoft.Xna.Framework;
using Android.Net;
using Android.Content;

namespace SyveRa
{
	public class SysIndependent : ISysIndependent
	{

		private bool m_isDemo;
		private int m_appId;

        private string m_androidPlayStoreUri;

		[Inject]
		public ISystemInfo m_systemInfo
		{
			protected get;
			set;
		}

		public int AppId
		{
			set { m_appId = value; }
		}

        public string AndroidPlayStoreUri
		{
			get { return m_androidPlayStoreUri; }
            set { m_androidPlayStoreUri = value; }
		}

        public SysIndependent()
        {
            m_isDemo = false;
        }

		public bool IsInternetConnected()
		{
			// The game window is cast to an Android view only to reach its Context, which provides
			// the connectivity service. The injected system info must be set first.
			var connectivity = ((Android.Views.View)m_systemInfo.XnaGame.Window).Context.GetSystemService("connectivity")  as ConnectivityManager;
			var info = connectivity.ActiveNetworkInfo;

			if (info != null && info.IsConnected)
			{
				return true;
			}

			return false;
		}

		public bool IsTrialMode() 
		{
            // m_isDemo is assigned only in the constructor, so this returns false.
            return m_isDemo;
		}

		public void RecheckTrialMode() 
		{
		}

		public void BuyFullGame()
		{
		}

		public void OpenReview()
		{
			string marketUri = m_androidPlayStoreUri;
		
            OpenBrowser(marketUri); 
		}

		public void OpenBrowser(string homepageUri) 
		{
			// Starts an ACTION_VIEW intent from the game's activity, which lets Android choose the
			// app that handles the URI.
			var uri = Android.Net.Uri.Parse(homepageUri);
			var intent = new Intent (Intent.ActionView, uri);
			Microsoft.Xna.Framework.Game.Activity.StartActivity (intent);
		}

		public void DisablePowerSave()
		{
			//nothing to do here
		}

		public void EnablePowerSave()
		{
			//nothing to do here
		}

		public string GetOSString() 
		{ 
			return "Droid";
		}
	}

}
