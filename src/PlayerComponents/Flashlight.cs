/*
 * Turns a light's transform toward a world point, easing from its current rotation by a fixed
 * fraction on each call. It also switches the Light on that same transform on and off, playing a
 * sound.
 */
using UnityEngine;
using PlayerComponents;
using SaveSystem;

namespace PlayerComponents
{
    public class Flashlight
    {
        private Transform m_transform;
        private Light m_light;
        private float m_rotationSpeed;
        public Flashlight(Transform transform, float rotationSpeed)
        {
            m_transform = transform;
            m_light = m_transform.GetComponent<Light>();
            m_rotationSpeed = rotationSpeed;
        }

        public void Rotate(Vector3 point)
        {
            m_transform.rotation = CalculateRotation((point - m_transform.position).normalized);
        }

        private Quaternion CalculateRotation(Vector3 forward)
        {
            Quaternion startRotation = m_transform.rotation;
            Quaternion targetRotation = Quaternion.LookRotation(forward);
            // m_rotationSpeed is the blend fraction per call, so 0.1 closes about a tenth of the
            // remaining turn and 1 snaps to the target; the rotation is assigned here and again by
            // Rotate.
            m_transform.rotation = Quaternion.Lerp(
                startRotation,
                targetRotation,
                m_rotationSpeed
            );

            return m_transform.rotation;
        }

        public void ToggleLight(IAudioManager audioManager)
        {
            m_light.enabled = !m_light.enabled;
            // The sound plays on every toggle, whether the light turned on or off.
            audioManager.PlayAudio("event:/SFX/Player/Interaction/FLASHLIGHT", true);
        }
    }
}
