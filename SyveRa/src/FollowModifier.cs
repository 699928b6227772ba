/*
 * Keeps an entity's "position" property at another entity's position plus an offset, so one entity
 * trails another. Initialize caches the owner's position property, SetFollowDynob picks the target
 * and snaps to it at once, and Update repeats that snap every frame. Once the target is marked
 * dead, the follower marks its own entity dead and drops the target. The FollowOffset parameter
 * sets the offset, and Clone copies only that offset into a fresh instance.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class FollowModifier : Modifier
    {
        Vector2Property m_position;
        IDynamicEntity m_followDynob;

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
        
        public FollowModifier()
        {
            m_Name = "followModifier";
        }

        public override void Initialize()
        {
            base.Initialize();
            // Must run before SetFollowDynob or Update, since both write through this cached
            // property.
            m_position = (Vector2Property)m_parent.GetPropertyByName("position");
        }

        public override IModifier Clone()
        {
            var modifier = (FollowModifier)m_kernelWrapper.GetKernel().GetNamed<IModifier>("FollowModifier");
            modifier.m_followOffset = m_followOffset;
            return modifier;
        }

        public void SetFollowDynob(IDynamicEntity dynob)
        {
            m_followDynob = dynob;
            Vector2Property otherProp = (Vector2Property)m_followDynob.GetPropertyByName("position");
            // Example: with offset (1, 1) and the target at (10, 5), this entity is placed at (11,
            // 6).
            m_position.Value = m_followOffset + otherProp.Value;
        }

        public override void Update()
        {
            if (m_followDynob.Dead)
            {
                m_dynob.Dead = true;
                m_followDynob = null;
                return;
            }
            Vector2Property otherProp = (Vector2Property)m_followDynob.GetPropertyByName("position");
            m_position.Value = m_followOffset + otherProp.Value;
        }

        public override void Reset()
        {
            base.Reset();
        }

        Vector2 m_followOffset = new Vector2(1, 1);

        public override void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Active":
                    Active = (bool)parameter.value; 
                    AddInitialParameter(parameter);
                    break;
                case "FollowOffset":
                    m_followOffset = (Vector2)parameter.value;
                    break;
            }
        }
    }
}
