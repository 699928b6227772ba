/*
 * Adapts Android's IServiceConnection callbacks into two C# events, so code that binds a service
 * can subscribe with delegates instead of subclassing. The system calls OnServiceConnected and
 * OnServiceDisconnected, and each forwards its arguments unchanged to the matching event if any
 * handler is subscribed; with none, the callback does nothing. Subscribing and unsubscribing use
 * the same compare-and-swap loop on the backing delegate fields, so they can run from several
 * threads without a lock.
 */
using System;
using Android.Content;
using Android.OS;

/// <summary>
/// Derives from Java.Lang.Object so that an instance can be handed to Android as an implementation
/// of a Java interface.
/// </summary>
class BillingServiceConnection : Java.Lang.Object, IServiceConnection
{
    public delegate void OnServiceConnectedHandler(ComponentName name, IBinder service);
    public delegate void OnServiceDisconnectedHandler(ComponentName name);

    private OnServiceConnectedHandler m_onServiceConnectedEvent;
    private OnServiceDisconnectedHandler m_onServiceDisconnectedEvent;

    /// <summary>
    /// Each try combines value onto a snapshot of the field and publishes it with CompareExchange.
    /// A different returned value means another thread won, and the loop retries from that newer
    /// list.
    /// </summary>
    public event OnServiceConnectedHandler OnServiceConnectedEvent
    {
        add
        {
            OnServiceConnectedHandler handler = m_onServiceConnectedEvent;
            OnServiceConnectedHandler assumed;
            do
            {
                assumed = handler;
                OnServiceConnectedHandler newEvent = (OnServiceConnectedHandler)Delegate.Combine(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref m_onServiceConnectedEvent, newEvent, assumed);
            }
            while (handler != assumed);
        }
        remove
        {
            OnServiceConnectedHandler handler = m_onServiceConnectedEvent;
            OnServiceConnectedHandler assumed;
            do
            {
                assumed = handler;
                OnServiceConnectedHandler newEvent = (OnServiceConnectedHandler)Delegate.Remove(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref m_onServiceConnectedEvent, newEvent, assumed);
            }
            while (handler != assumed);
        }
    }

    /// <summary>
    /// Same pattern as OnServiceConnectedEvent.
    /// </summary>
    public event OnServiceDisconnectedHandler OnServiceDisconnectedEvent
    {
        add
        {
            OnServiceDisconnectedHandler handler = m_onServiceDisconnectedEvent;
            OnServiceDisconnectedHandler assumed;
            do
            {
                assumed = handler;
                OnServiceDisconnectedHandler newEvent = (OnServiceDisconnectedHandler)Delegate.Combine(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref m_onServiceDisconnectedEvent, newEvent, assumed);
            }
            while (handler != assumed);
        }
        remove
        {
            OnServiceDisconnectedHandler handler = m_onServiceDisconnectedEvent;
            OnServiceDisconnectedHandler assumed;
            do
            {
                assumed = handler;
                OnServiceDisconnectedHandler newEvent = (OnServiceDisconnectedHandler)Delegate.Remove(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref m_onServiceDisconnectedEvent, newEvent, assumed);
            }
            while (handler != assumed);
        }
    }

    public void OnServiceConnected(ComponentName name, IBinder service)
    {
        // A null field means no subscribers; Invoke runs every combined handler in the order they
        // were added.
        if (m_onServiceConnectedEvent != null)
        {
            m_onServiceConnectedEvent.Invoke(name, service);
        }
    }

    public void OnServiceDisconnected(ComponentName name)
    {
        // Only the component name is forwarded, since no binder is passed on disconnect.
        if (m_onServiceDisconnectedEvent != null)
        {
            m_onServiceDisconnectedEvent.Invoke(name);
        }
    }
}
