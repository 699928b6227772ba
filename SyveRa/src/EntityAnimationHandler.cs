/*
 * Holds one entity's named animations and drives the active one each frame. Register sets the
 * entity and must come before AddAnimation, which registers each animation with that entity.
 * Initialize then reads the entity's "activeAnimation", "defaultAnimation" and "blendState"
 * properties. The active name lives in the entity's property, so SetAnimation, Update and Draw all
 * index the dictionary through it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
	public class EntityAnimationHandler : IEntityAnimationHandler
	{
		[Inject]
		public IGraphicsDeviceWrapper m_graphicsWrapper { get; set; }

		public void Register(IDynamicEntity2D entity)
		{
			m_entity = entity;
		}

		public IDynamicEntity2D GetEntity()
		{
			return m_entity;
		}

		public void SetAnimation(string animationName)
		{
			m_activeAnimationProp.Value = animationName;
			m_animationList[m_activeAnimationProp.Value].OnStart();
		}

		public string GetAnimation()
		{
			return m_activeAnimationProp.Value;
		}

		/// <summary>
		/// Tries a top-level key first, then asks each animation to search its own children by
		/// name. It returns null when nothing matches, including when the list is empty.
		/// </summary>
		public IAnimation GetAnimation(string animationString)
		{

			IAnimation composite = null;
			if (m_animationList.TryGetValue(animationString, out composite))
			{
				return composite;
			}

			foreach (var anim in m_animationList)
			{
				composite = anim.Value.GetAnimationByName(animationString);
				if (composite != null)
					return composite;
			}

			return composite; 
		}

		public void Initialize()
		{
			foreach (KeyValuePair<string, IAnimation> item in m_animationList)
			{
				item.Value.Initialize();
			}

			// SetAnimation, the parameterless GetAnimation, Update and Draw all read this
			// property, so they need Initialize to have run first.
			m_activeAnimationProp = (StringProperty)m_entity.GetPropertyByName("activeAnimation");

			StringProperty defaultAnimationProp = (StringProperty)m_entity.GetPropertyByName("defaultAnimation");
			if (defaultAnimationProp != null)
			{
				m_defaultAnimation = defaultAnimationProp.Value;
			}

			//
			// Blending per entity	
			//

			StringProperty bs = (StringProperty)m_entity.GetPropertyByName("blendState");

			if (bs != null)
			{
				string value = bs.Value;

				switch (value)
				{
					case "Additive":
						m_blendState = BlendState.Additive;
						break;

					case "AlphaBlend":
						m_blendState = BlendState.NonPremultiplied;
						break;

					case "NonPremultiplied":
						m_blendState = BlendState.NonPremultiplied;
						break;

					case "Opaque":
						m_blendState = BlendState.Opaque;
						break;
				}
			}
		}

		public void OnStart()
		{
			foreach (KeyValuePair<string, IAnimation> item in m_animationList)
			{
				item.Value.OnStart();
			}
		}

		public void ForeachAnimation(Action<IAnimation> animationAction)
		{
			m_animationList.Values.ForEach(animationAction);
		}

		public void AddAnimation(IAnimation animation)
		{
			// Dictionary.Add throws if an animation with the same name was already added.
			m_animationList.Add(animation.Name, animation);
			animation.Register(m_entity);
		}

		/// <summary>
		/// Update and Draw do nothing unless Initialize found a default animation. When the active
		/// animation reports Finished, its FollowAnimation is started if set, otherwise the default
		/// one is. The newly started animation is then updated in the same frame.
		/// </summary>
		public void Update()
		{
			if (m_defaultAnimation != null)
			{
				if (m_animationList[m_activeAnimationProp.Value].Finished)
				{
					if(m_animationList[m_activeAnimationProp.Value].FollowAnimation != null) {
						SetAnimation(m_animationList[m_activeAnimationProp.Value].FollowAnimation);
					}
					else {
						SetAnimation(m_defaultAnimation);
					}
				}

				m_animationList[m_activeAnimationProp.Value].Update();
			}
		}

		public void Draw()
		{
			if (m_defaultAnimation != null)
			{
				m_animationList[m_activeAnimationProp.Value].Draw();
			}
		}

		protected Dictionary<string, IAnimation> m_animationList = new Dictionary<string, IAnimation>();
		private BlendState m_blendState = BlendState.NonPremultiplied;
		StringProperty m_activeAnimationProp;
		IDynamicEntity2D m_entity;
		string m_defaultAnimation;
	}
}
