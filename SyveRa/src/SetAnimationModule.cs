namespace SyveRa
{
    /// <summary>
    /// Switches the entity's animation from its SetAnimationEvents: each event sets its
    /// AnimationName in the frame its Time (seconds from the module start) is reached.
    /// </summary>
    public class SetAnimationModule : SequenceModule
    {
        public override void Update()
        {
            base.Update();

            float currentTime = m_gameTime.GetLevelTime() / 1000.0f - (m_sequence.StartTime + m_startTime);
            float elapsedTime = m_gameTime.GetFrameElapsedTime() / 1000.0f;
            foreach (IParameterEvent e in m_events)
            {
                if (e.Time > currentTime - elapsedTime && e.Time <= currentTime)
                {
                    SetAnimationEvent animationEvent = (SetAnimationEvent)e;
                    (m_entity as IDynamicEntity2D).GetAnimationHandler().SetAnimation(animationEvent.AnimationName);
                }
            }
        }
    }
}
