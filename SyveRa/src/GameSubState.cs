using System;

#if IOS || MACOS
using MonoTouch.UIKit;
#endif
#if MACOS
using MonoMac.ExceptionHandling;
#endif
#if ANDROID
using MonoGame.Framework.Devices.Sensors;
#endif
#if MACOS
using MonoGame.Framework.Devices.Sensors;
#endif
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using SyveRa;
namespace SyveRa
{
	public class GameSubState : IGameSubState
	{
		
		protected String m_name;

		protected IGameState m_parentState;

		protected System.Action m_updateAction;

		protected System.Action m_drawAction;

		protected System.Action m_onEnterAction;

		[Inject]
		public IGraphicsDeviceWrapper m_graphicsWrapper
		{
			protected get;
			set;
		}
		
		[Inject]
		public IContentLoader m_contentLoader
		{
			protected get;
			set;
		}
		
		public String Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		
		public virtual void Initialize (IGameState parent)
		{
			m_parentState = parent;
			m_updateAction = null;
			m_drawAction = null;
			m_onEnterAction = null;
		}

		public virtual void Initialize(IGameState parent, System.Action updateAction, System.Action drawAction)
		{
			m_parentState = parent;
			m_updateAction = updateAction;
			m_drawAction = drawAction;
			m_onEnterAction = null;
		}

		public virtual void Initialize(IGameState parent, System.Action updateAction, System.Action drawAction, System.Action onEnterAction)
		{
			m_parentState = parent;
			m_updateAction = updateAction;
			m_drawAction = drawAction;
			m_onEnterAction = onEnterAction;
		}
		
		public virtual void OnEnter ()
		{
            if(m_onEnterAction != null)
                    m_onEnterAction();
		}
		
		public virtual void OnLeave ()
		{

		}
		
		public virtual void Reset ()
		{
			//nothing to do 
		}
		
		public virtual void Update ()
		{
            if (m_updateAction != null)
                m_updateAction();
		}
		
		public virtual void Draw ()
		{		
			if (m_drawAction != null)
                m_drawAction();
		}
	}
}
