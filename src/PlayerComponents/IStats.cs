/*
 * Contract for player health handling: per-frame management, a full reset, and damage of a given
 * type.
 */
namespace PlayerComponents
{
    public interface IStats
    {
        void ManageHealth();
        void Reset();
        void TakeDamage(float amount, DAMAGE_TYPE damageType);
    }
}
