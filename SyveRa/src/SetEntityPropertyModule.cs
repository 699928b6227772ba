namespace SyveRa
{
    /// <summary>
    /// Sets entity properties from its SetEntityPropertyEvents: each event writes its
    /// PropertyValue into the property PropertyName in the frame its Time (seconds from the module
    /// start) is reached.
    /// </summary>
    public class SetEntityPropertyModule : SequenceModule
    {
        public override void Update()
        {
            base.Update();

            // Same window as the game's sequence modules: (previous frame, this frame], in seconds
            // from the module start.
            float currentTime = m_gameTime.GetLevelTime() / 1000.0f - (m_sequence.StartTime + m_startTime);
            float elapsedTime = m_gameTime.GetFrameElapsedTime() / 1000.0f;
            foreach (IParameterEvent e in m_events)
            {
                if (e.Time > currentTime - elapsedTime && e.Time <= currentTime)
                {
                    SetEntityPropertyEvent propertyEvent = (SetEntityPropertyEvent)e;
                    m_entity.GetPropertyByName(propertyEvent.PropertyName).SetValueByString(propertyEvent.PropertyValue);
                }
            }
        }
    }
}
