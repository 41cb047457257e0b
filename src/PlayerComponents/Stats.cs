/*
 * Tracks player health from a fixed maximum of 100. TakeDamage lowers health and restarts a
 * recovery delay. ManageHealth, meant to run each frame, counts that delay up, regenerates health
 * once it has passed, and sets a damage effect from the missing fraction. Falling to zero or below
 * sends one game-over state change until Reset clears the latch.
 */
namespace PlayerComponents
{
    public class Stats : IStats
    {
        private readonly float m_recoveryThreshold;
        private float m_recoveryDelay;
        private bool m_canStartRecovery;
        private readonly float m_healthRecoveryPerSecond;
        private const float m_maxHealth = 100.0f;
        private float m_health;
        /// <summary>
        /// Ensures the game-over event is sent only once; only Reset clears it.
        /// </summary>
        private bool m_isDeath;
        private readonly IEventManager m_eventManager;
        private readonly PlayerDamageEffect m_playerDamageEffect;

        private readonly IUnityService m_unityService;

        public Stats(float recoveryThreshold, float healthRecoveryPerSecond, PlayerDamageEffect playerDamageEffect, IUnityService unityService, IEventManager eventManager)
        {
            m_health = m_maxHealth;
            m_recoveryThreshold = recoveryThreshold;
            m_healthRecoveryPerSecond = healthRecoveryPerSecond;
            m_playerDamageEffect = playerDamageEffect;
            m_unityService = unityService;
            m_eventManager = eventManager;
        }

        public void Reset()
        {
            m_health = m_maxHealth;
            m_isDeath = false;
        }

        public void TakeDamage(float amount, DAMAGE_TYPE damageType)
        {
            switch (damageType)
            {
                case DAMAGE_TYPE.DAMAGE_DIRECT:
                    m_health -= amount;
                    break;
                case DAMAGE_TYPE.DAMAGE_OVERTIME:
                    // Overtime damage is scaled by frame time. Calling it every frame with an
                    // amount of 10 removes about 10 health per second.
                    m_health -= amount * m_unityService.GetDeltaTime();
                    break;
                default:
                    break;
            }

            if (m_health <= 0f)
            {
                if (m_isDeath == false)
                {
                    m_isDeath = true;
                    m_eventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.GAME_OVER);
                }
                return;
            }
            else
            {
                // A hit that doesn't kill stops any recovery in progress and restarts the delay
                // from zero. A lethal hit returns before this point.
                m_canStartRecovery = false;
                m_recoveryDelay = 0;
            }
        }

        public void ManageHealth()
        {
            float deltaTime = m_unityService.GetDeltaTime();
            // recovery process we has a recovery delay till the recovery start
            if (m_recoveryDelay < m_recoveryThreshold)
            {
                // With a threshold of 2 and frames of 0.5 s, the delay reaches 2 after four calls.
                // On the fifth call the else branch enables recovery, and health rises on that
                // same call.
                m_recoveryDelay += deltaTime;
            }
            // recovery delay is finished
            else if (!m_canStartRecovery)
            {
                m_recoveryDelay = m_recoveryThreshold;
                m_canStartRecovery = true;
            }

            // if recovery has started then recover till max health 
            if (m_canStartRecovery && m_health < m_maxHealth)
            {
                // Health can step past the maximum here. For example, 99 plus 5 per second over
                // 0.5 s gives 101.5, which the next call clamps back to 100.
                m_health += m_healthRecoveryPerSecond * deltaTime;
            }
            // recovering of health is finished restart recover timer
            else if (m_health > m_maxHealth)
            {
                m_health = m_maxHealth;
                m_canStartRecovery = false;
            }
            // The effect strength is the missing fraction of health, so 75 health gives 0.25 and
            // full health gives 0.
            m_playerDamageEffect.DamageAmount = 1.0f - (m_health / m_maxHealth);
        }
    }
}
