using SyveRa;

namespace LorraDor
{
    /// <summary>
    /// Drives the ship's attack state. In Shoot the second-finger action fires a voltage burst when
    /// a charge is ready; the burst ends after Scoring.VoltageStateDuration. A death puts the ship
    /// in Dead until the respawn delay has passed, then it respawns and shoots again. Times are
    /// level time in milliseconds, so pausing holds them.
    /// </summary>
    public class AttackStateManager
    {
        /// <summary>
        /// How long the ship stays away after a death: the length of its explosion (Player.Die).
        /// </summary>
        private const float m_deadDuration = 1500.0f;

        private AttackState m_attackState = AttackState.Shoot;
        private float m_stateStartTime;

        [Inject]
        public ControlInput m_controlInput { private get; set; }

        [Inject]
        public Scoring m_scoring { private get; set; }

        [Inject]
        public MultiplierManager m_multiplierManager { private get; set; }

        [Inject]
        public LaserWrapper m_laserWrapper { private get; set; }

        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        public AttackState AttackState
        {
            get { return m_attackState; }
        }

        public void Initialize()
        {
            m_attackState = AttackState.Shoot;
            m_stateStartTime = 0;
        }

        /// <summary>
        /// Safe before Initialize; the runner only reads the state through GetCancelBulletState.
        /// </summary>
        public void Clear()
        {
            if (m_attackState == AttackState.Voltage)
            {
                m_soundManager.EndLoop("sounds/voltage_loop");
            }
            m_attackState = AttackState.Shoot;
            m_stateStartTime = 0;
        }

        public void Update()
        {
            float time = m_gameTime.GetLevelTime();

            if (m_attackState == AttackState.Shoot)
            {
                // Polled every frame, because the action fires on the frame the second finger
                // comes down.
                if (m_controlInput.GetSecondaryAction() && m_scoring.VoltageCharged())
                {
                    EnterVoltage(time);
                }
            }
            else if (m_attackState == AttackState.Voltage)
            {
                if (time > m_stateStartTime + m_scoring.VoltageStateDuration)
                {
                    FinishVoltage();
                    m_attackState = AttackState.Shoot;
                }
            }
            else if (m_attackState == AttackState.Dead)
            {
                if (time > m_stateStartTime + m_deadDuration)
                {
                    m_player.DoRespawn();
                    m_attackState = AttackState.Shoot;
                }
            }
        }

        /// <summary>
        /// A death ends a running burst. It is also called on Continue to bring the ship back.
        /// </summary>
        public void PlayerDie()
        {
            if (m_attackState == AttackState.Voltage)
            {
                FinishVoltage();
            }
            m_attackState = AttackState.Dead;
            m_stateStartTime = m_gameTime.GetLevelTime();
        }

        /// <summary>
        /// Bullets are cancelled while the voltage burst runs.
        /// </summary>
        public bool GetCancelBulletState()
        {
            return m_attackState == AttackState.Voltage;
        }

        private void EnterVoltage(float time)
        {
            m_scoring.EnterVoltage();
            // Turns the bullets on screen into multiplier items and clears them.
            m_multiplierManager.EnterVoltage();
            m_laserWrapper.SetVoltageLaser();
            m_soundManager.PlayEffect("sounds/voltage_start");
            m_soundManager.PlayLoop("sounds/voltage_loop");

            m_attackState = AttackState.Voltage;
            m_stateStartTime = time;
        }

        private void FinishVoltage()
        {
            m_scoring.FinishVoltage();
            m_multiplierManager.FinishVoltage();
            m_laserWrapper.SetShootLaser();
            m_soundManager.EndLoop("sounds/voltage_loop");
        }
    }
}
