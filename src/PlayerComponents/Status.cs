namespace PlayerComponents
{
    /// <summary>
    /// This class calculates and stores all the data to do with the stats of the player, in this case it's current amount of stamina and health.
    /// </summary>
    public class Status : IStatus
    {
        private const float m_zero = 0.0f;

        /// <summary>
        /// Will be used to trigger events when the player's health value is 0.
        /// </summary>
        private readonly IEventManager m_eventManager;
        /// <summary>
        /// Will be used to modulate a particular effect on the post processing stack when the player is hurt.
        /// </summary>
        private readonly PlayerDamageEffect m_playerDamageEffect;

        private readonly IUnityService m_unityService;
        public bool IsTired { get; private set; }
        public Stat[] m_stats;
        private int healthIndex;
        public int StaminaIndex;
        private bool m_IsDeath;

        public Status(Stat[] stats, PlayerDamageEffect playerDamageEffect, IUnityService unityService, IEventManager eventManager)
        {
            m_stats = stats;
            // The last entry of each type wins. If a type is missing, its index stays 0, so that
            // stat silently uses the first entry.
            for (int i = 0; i < m_stats.Length; i++)
            {
                switch (m_stats[i].m_StatType)
                {
                    case StatType.Health:
                        healthIndex = i;
                        break;
                    case StatType.Stamina:
                        StaminaIndex = i;
                        break;
                    default:
                        break;
                }
            }
            m_playerDamageEffect = playerDamageEffect;
            m_unityService = unityService;
            m_eventManager = eventManager;
            m_IsDeath = false;
        }

        public void Reset(StatType statType)
        {
            int statIndex = GetStatIndex(statType);
            // GetStatIndex never returns less than zero for the two known types, so this guard
            // only matters for an unknown StatType.
            if (statIndex < 0)
            {
                return;
            }
            m_stats[statIndex].m_CurrentValue = m_stats[statIndex].m_MaxValue;
            m_IsDeath = false;
        }

        private int GetStatIndex(StatType statType)
        {
            int statIndex = -1;
            switch (statType)
            {
                case StatType.Health:
                    statIndex = healthIndex;
                    break;
                case StatType.Stamina:
                    statIndex = StaminaIndex;
                    break;
            }

            return statIndex;
        }

        public void TakeDamageOvertime(float amount, float deltaTime)
        {
            m_stats[healthIndex].m_CurrentValue -= amount * deltaTime;

            TakeDamageEvent();
        }

        public void TakeDamage(float amount)
        {
            m_stats[healthIndex].m_CurrentValue -= amount;
            TakeDamageEvent();
        }

        private void TakeDamageEvent()
        {
            // Damage that does not kill restarts the recovery wait, so regen starts only after a
            // full quiet period.
            if (m_stats[healthIndex].m_CurrentValue <= 0.0f)
            {
                if (m_IsDeath == false)
                {
                    m_IsDeath = true;
                    m_eventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.GAME_OVER);
                }
                return;
            }
            else
            {
                m_stats[healthIndex].m_CanStartRecovery = false;
                m_stats[healthIndex].m_TimeBeforeRecovering = 0.0f;
            }
        }

        /// <summary>
        /// This function manages and calculates the stamina of the player every frame, when the player sprints and stops sprinting.
        /// <param name="isSprinting">True means the player is holding down the sprint key, thus deducting from their stamina per frame</param>
        /// <param name="deltaTime">The time between the current frame and the previous frame</param>
        /// </summary>
        public void ManageStamina(bool isSprinting, float reductionAmount, float deltaTime)
        {
            if (isSprinting)
            {
                m_stats[StaminaIndex].m_CurrentValue -= reductionAmount * deltaTime;
                m_stats[StaminaIndex].m_CanStartRecovery = false;
            }
            // recovery process we has a recovery delay till the recovery start
            if (m_stats[StaminaIndex].m_CurrentValue <= m_zero)
            {
                m_stats[StaminaIndex].m_CurrentValue = m_zero;
                IsTired = true;
            }
            // recovery delay is finished
            else if (m_stats[StaminaIndex].m_CurrentValue > m_zero)
            {
                IsTired = false;
            }

            // Passing isSprinting as statCondition keeps stamina from refilling while sprint is
            // held.
            ManageStat(StaminaIndex, deltaTime, isSprinting);
        }

        public void ManageHealth(float deltaTime)
        {
            ManageStat(healthIndex, deltaTime);
            m_playerDamageEffect.DamageAmount = 1.0f - (m_stats[healthIndex].m_CurrentValue / m_stats[healthIndex].m_MaxValue);
        }

        private void ManageStat(int index, float deltaTime, bool statCondition=false)
        {
            // A stat at exactly max skips the timer, so the wait only begins after the value first
            // drops.
            if (m_stats[index].m_CurrentValue == m_stats[index].m_MaxValue)
            {
                return;
            }

            // if the player still needs to wait till recovery starts, then increment the time elapsed
            if (m_stats[index].m_TimeBeforeRecovering < m_stats[index].m_RecoveryTimeThreshold)
            {
                m_stats[index].m_TimeBeforeRecovering += deltaTime;
            }
            // elapsed time has now exceeded the threshold, let recovery begin!
            if (m_stats[index].m_TimeBeforeRecovering >= m_stats[index].m_RecoveryTimeThreshold)
            {
                m_stats[index].m_TimeBeforeRecovering = m_stats[index].m_RecoveryTimeThreshold;
                m_stats[index].m_CanStartRecovery = true;
            }

            // This if statement prevents the recovery of Stamina while the player is sprinting,
            // but does not prevent Stamina recovery when the player is out of stamina.
            if (statCondition && m_stats[index].m_CurrentValue != 0)
            {
                m_stats[index].m_CanStartRecovery = false;
                m_stats[index].m_TimeBeforeRecovering = 0f;
            }

            // if we are allowed to start recovering health and we are currently lower than the max health, then recovery!
            if (m_stats[index].m_CanStartRecovery && (m_stats[index].m_CurrentValue < m_stats[index].m_MaxValue))
            {
                m_stats[index].m_CurrentValue += m_stats[index].m_RecoveryPerSecond * deltaTime;
            }
            // recovering of health is finished, block recovery and restart the timer to wait till recovery can start again if the player get hurt.
            if (m_stats[index].m_CurrentValue >= m_stats[index].m_MaxValue)
            {
                m_stats[index].m_CurrentValue = m_stats[index].m_MaxValue;
                m_stats[index].m_CanStartRecovery = false;
                m_stats[index].m_TimeBeforeRecovering = 0f;
            }
        }

        public bool IsStaminaRecovering()
        {
            return m_stats[StaminaIndex].m_CanStartRecovery;
        }
    }
}
