// Stand-in for the Facebook Android SDK's Com.Facebook.Widget.WebDialog (the request dialog of the sign-in
// service): shown, it completes at once as if the user sent the request to the recipients it was given
// ("to", else the "suggestions"), answering "request" and "to[0]", "to[1]"... as the real dialog does.
using System;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Com.Facebook.Widget
{
    public class WebDialog : Android.App.Dialog
    {
        private static long s_lastRequestId = 600000000000000;

        private readonly string m_action;
        private readonly Bundle m_parameters;

        private WebDialog(Context context, string action, Bundle parameters) : base(context)
        {
            m_action = action;
            m_parameters = parameters;
        }

        public IOnCompleteListener OnCompleteListener { get; set; }

        public override void Show()
        {
            base.Show();
            string recipients = m_parameters.GetString("to") ?? m_parameters.GetString("suggestions") ?? "";
            Log.Info("Facebook", "WebDialog " + m_action + ": message=\"" + m_parameters.GetString("message") + "\" data=" + m_parameters.GetString("data") + " to=" + recipients);

            Bundle values = new Bundle();
            values.PutString("request", Interlocked.Increment(ref s_lastRequestId).ToString());
            string[] ids = recipients.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; i++)
            {
                values.PutString("to[" + i + "]", ids[i]);
            }
            if (OnCompleteListener != null)
            {
                OnCompleteListener.OnComplete(values, null);
            }
        }

        public class Builder
        {
            private readonly Context m_context;
            private readonly string m_action;
            private readonly Bundle m_parameters;

            public Builder(Context context, Session session, string action, Bundle parameters)
            {
                m_context = context;
                m_action = action;
                m_parameters = parameters;
            }

            public WebDialog Build()
            {
                return new WebDialog(m_context, m_action, m_parameters);
            }
        }

        public interface IOnCompleteListener : IJavaObject
        {
            void OnComplete(Bundle values, FacebookException error);
        }
    }
}
