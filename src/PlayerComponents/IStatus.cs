/*
 * Contract for health and stamina handling that takes the frame time as an argument instead of
 * reading it itself.
 */
namespace PlayerComponents
{
    public interface IStatus
    {
        void ManageHealth(float deltaTime);
        void ManageStamina(bool isSprinting, float reductionAmount, float deltaTime);
        void Reset(StatType statType);
        void TakeDamageOvertime(float amount, float deltaTime);
    }
}
