/*
 * Drives the first-person camera: mouse look split between camera pitch and player-body yaw, plus
 * head bob and crouch height on the camera's local position. GetLookTarget casts an unlimited ray
 * each frame for the depth-of-field focus distance and the flashlight aim point. A second ray,
 * capped at the configured interaction distance, gives the interaction target and chooses the
 * crosshair sprite. Crouch stores the height that HeadBobbing then bobs around, so the two share
 * currentPosition. OnDisable puts the default crosshair sprite and size back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PlayerComponents
{
    public class CameraController
    {
        public Transform m_Transform {get; private set;}
        public Vector3 m_ContactPoint {get; private set;}
        public Vector3 m_flashlightContactPoint {get; private set;}
        public Transform m_TargetTransform {get; private set;}

        private Vector3 currentPosition;

        private Vector3 m_standingPosition;
        private Vector3 m_crouchingPosition;
        private float m_yPositionOffset;

        private float? m_cameraXRotation;
        private float? m_cameraYRotation;

        private DepthOfFieldEffect m_depthOfFieldEffect;
        private Vector3 m_previousFocusTarget, m_currentFocusTarget;
        private float m_focusDirection;
        private float m_focusDelta;

        private float m_focusSpeed;

        private float m_interactionDistance;

        private Transform m_previousTransform;

        private Sprite defaultCrosshair;
        private Vector2 defaultCrosshairSize;

        public Sprite interactionCrosshair;
        public Sprite LockedDoorCrosshair;

        public float interactionCrosshairSize = 30;

        private Image crosshairImage;

        private bool m_debuging;
        private GameObject m_debugSphere;

        public CameraController(Transform cameraTransform, PlayerConfig playerConfig, float height, Image crosshair)
        {
            m_Transform = cameraTransform;
            m_standingPosition = cameraTransform.position;
            m_interactionDistance = playerConfig.InteractionDistance;
            m_focusSpeed = playerConfig.FocusSpeed;
            currentPosition = m_Transform.localPosition;
            if(crosshair != null)
            {
                crosshairImage = crosshair;
                defaultCrosshair = crosshair.sprite;
                // The default sprite and size are captured here so later code can restore them
                // after showing interaction crosshairs.
                defaultCrosshairSize = crosshair.gameObject.GetComponent<RectTransform>().rect.size;
            }
            m_depthOfFieldEffect = m_Transform.GetComponent<DepthOfFieldEffect>();
            // The offset is how far the camera sits below height: height 2 with the camera at
            // local (0, 1.7, 0) gives offset 0.3, a standing position of (0, 1.7, 0) and a
            // crouching position of (0, 0.7, 0).
            m_yPositionOffset = height - m_Transform.localPosition.magnitude;
            m_standingPosition = Vector3.up * height - Vector3.up * m_yPositionOffset;
            m_crouchingPosition = Vector3.up * height * 0.5f - Vector3.up * m_yPositionOffset;
        }

        public void Rotate(Transform playerTransform, Vector2 lookAxis, float mouseSensitivity, bool isInteracting)
        {
            // While interacting, neither the camera nor the body turns.
            if(isInteracting) return;

            // Pitch lives on the camera and yaw on the player transform, so each axis is read from
            // and written back to its own object.
            m_cameraXRotation = m_Transform.eulerAngles.x;
            m_cameraYRotation = playerTransform.eulerAngles.y;

            float mouseX = lookAxis.x * mouseSensitivity;
            float mouseY = lookAxis.y * mouseSensitivity;

            SettingsDataUIManager.Instance.ApplyMouseXInversion(ref mouseY);

            m_cameraXRotation -= mouseY;
            m_cameraYRotation += mouseX;

            // Euler pitch comes back in 0..360, with 0..90 looking down and 270..360 looking up;
            // these clamps stop it passing straight down or up, e.g. 85 with a mouseY of -10
            // becomes 95 and is clamped to 90.
            if(m_cameraXRotation > 90 && m_cameraXRotation < 180) m_cameraXRotation = 90;
            if(m_cameraXRotation < 270 && m_cameraXRotation > 180) m_cameraXRotation = 270;

            m_Transform.localRotation = Quaternion.Euler(m_cameraXRotation.Value, 0f, 0f);
            playerTransform.localRotation = Quaternion.Euler(0f, m_cameraYRotation.Value, 0f);
        }

        public void HeadBobbing(bool cameraBobbingSide, float walkCycle)
        {
            Vector3 bob = CameraBobbing(cameraBobbingSide, walkCycle);
            // The bob is added to the stored height rather than the live position, so it does not
            // drift; the blend keeps 90% of the bobbed position and 10% of the current one.
            Vector3 bobbedPosition = new Vector3(bob.x, currentPosition.y + bob.y, bob.z);
            m_Transform.localPosition = Vector2.Lerp(bobbedPosition, m_Transform.localPosition, 0.1f);
        }

        public void Crouch(float delta)
        {
            // delta 0 gives the standing height and 1 the crouching height; storing the result
            // lets HeadBobbing bob around the crouched height.
            m_Transform.localPosition = Vector3.Slerp(m_standingPosition, m_crouchingPosition, delta);
            currentPosition = m_Transform.localPosition;
        }

        public void GetLookTarget(IUnityService unityService, float deltaTime)
        {
            #region RayCast Looking Target
            Ray ray = new Ray(m_Transform.position, m_Transform.forward);
            // The Player layer is masked out of both casts so the ray never stops on the player's
            // own collider.
            if(unityService.RayCast(ray, out RaycastHit focusHit, Mathf.Infinity, ~LayerMask.GetMask("Player")))
            {
                m_flashlightContactPoint = focusHit.point;
                m_currentFocusTarget = focusHit.point;
                Vector3 currentToPreviousTarget = m_previousFocusTarget - m_currentFocusTarget; 
                Vector3 targetToCamera = m_Transform.position - m_currentFocusTarget; 
                // The dot product of the focus shift and the direction back to the camera is
                // positive when the new target lies farther than the previous one and negative
                // when nearer; at exactly zero the previous direction is kept.
                float dotValue = Vector3.Dot(currentToPreviousTarget, targetToCamera);
                if(dotValue < 0)
                {
                    m_focusDirection = -1;
                }
                else if(dotValue > 0)
                {
                    m_focusDirection = 1;
                }

                m_previousFocusTarget = m_currentFocusTarget;

                float distance = (m_Transform.position - m_currentFocusTarget).magnitude;
                if (m_depthOfFieldEffect.FocusDistance != distance)
                {
                    // The blend factor shrinks with distance, so near focus changes faster: with
                    // m_focusSpeed 5 and deltaTime 0.02, a target 2 units away closes 5% of the
                    // gap per frame and one 10 units away 1%.
                    m_depthOfFieldEffect.FocusDistance = Mathf.Lerp
                    (
                        m_depthOfFieldEffect.FocusDistance,
                        distance,
                        m_focusSpeed * (1f / distance) * deltaTime
                    );
                }
            }
            // Only hits within the interaction distance become m_TargetTransform; a miss clears
            // any previous target.
            if(unityService.RayCast(ray, out RaycastHit interactionHit, m_interactionDistance, ~LayerMask.GetMask("Player")))
            {
                m_ContactPoint = interactionHit.point;
                m_TargetTransform = interactionHit.transform;
            }
            else if(m_TargetTransform)
            {
                m_TargetTransform = null;
            }


            // When the short cast misses, interactionHit is default and its transform is null,
            // so the default crosshair is restored below.
            if(interactionHit.transform != null)
            {

                // The crosshair only changes when the hit carries an InteractableObjectBehaviour
                // itself or has a Door somewhere among its parents.
                if(interactionHit.transform.GetComponent<InteractableObjectBehaviour>() != null 
                || interactionHit.transform.GetComponentInParent<Door>() != null)
                {
                    // A door locked with a key shows the locked crosshair.
                    if(crosshairImage != null && interactionHit.transform.GetComponentInParent<Door>() != null 
                    && interactionHit.transform.GetComponentInParent<Door>().IsLocked 
                    && interactionHit.transform.GetComponentInParent<Door>().IsLockedWithKey)
                    {
                        crosshairImage.sprite = LockedDoorCrosshair;
                        crosshairImage.color = new Color(crosshairImage.color.r, crosshairImage.color.g, crosshairImage.color.b, 1f);
                        crosshairImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(interactionCrosshairSize, interactionCrosshairSize);
                    }
                    else  if(crosshairImage != null && crosshairImage.sprite != interactionCrosshair)
                    {
                        crosshairImage.sprite = interactionCrosshair;
                        crosshairImage.color = new Color(crosshairImage.color.r, crosshairImage.color.g, crosshairImage.color.b, 1f);
                        crosshairImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(interactionCrosshairSize, interactionCrosshairSize);
                    }
                    // Returning here skips the default-crosshair restore below, so the interaction
                    // sprite stays while the target is in reach.
                    return;
                }

            }
            #endregion

            // The sprite comparison makes the restore run only on the frame the crosshair leaves
            // an interactable.
            if(crosshairImage != null && crosshairImage.sprite != defaultCrosshair)
            {
                crosshairImage.sprite = defaultCrosshair;
                OnSetDefaultCrosshairVisible();
                crosshairImage.gameObject.GetComponent<RectTransform>().sizeDelta = defaultCrosshairSize;
            }
        }

        private Vector2 CameraBobbing(bool cameraBobbingSide, float walkCycle)
        {
            // Both waves are sin(walkCycle·π), with the side wave mirrored when cameraBobbingSide
            // is false; the 0.2 and 0.14 factors give a peak of 0.028 per axis, e.g. walkCycle 0.5
            // with side true returns (0.028, 0.028).
            float sinusWalkingSide = Mathf.Sin((cameraBobbingSide ? walkCycle : -walkCycle) * Mathf.PI);
            float sinusWalkingUpDown = Mathf.Sin(walkCycle * Mathf.PI);
            Vector2 right = Vector2.right * sinusWalkingSide * 0.2f;
            Vector2 up = Vector2.up * sinusWalkingUpDown * 0.2f;
            return (right + up) * 0.14f;
        }

        private Vector2[] headBobbingCurve;

        private Vector3 Bob(float xPositionMin, float xPositionMax, float yPositionMin)
        {
            if(headBobbingCurve == null)
            {
                headBobbingCurve = new Vector2[4]
                {
                    Vector2.zero,
                    new Vector2(-xPositionMin, -yPositionMin),
                    Vector2.zero,
                    new Vector2(xPositionMax, -yPositionMin)
                };
            }
            return Vector3.zero;
        }

        public void OnSetDefaultCrosshairVisible()
        {
            // Only the alpha changes, following the settings flag; crosshairImage must be set
            // before this is called.
            if(SettingsDataUIManager.Instance.IsDefaultCrosshairVisible)
            {
                crosshairImage.color = new Color(crosshairImage.color.r, crosshairImage.color.g, crosshairImage.color.b, 1f);
            }
            else
            {
                crosshairImage.color = new Color(crosshairImage.color.r, crosshairImage.color.g, crosshairImage.color.b, 0f);
            }
        }

        public void OnDisable()
        {
            // Without a crosshair there is nothing to restore; alpha is left as it is.
            if(crosshairImage == null) return;
            crosshairImage.sprite = defaultCrosshair;
            crosshairImage.gameObject.GetComponent<RectTransform>().sizeDelta = defaultCrosshairSize;
        }
    }
}
