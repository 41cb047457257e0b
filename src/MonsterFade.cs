using UnityEngine;

/// <summary>
/// The monster fade script will gradually fade the transparency of a inclosed monster as the player approaches it.
/// The rendering mode of all material of the monster need to be changed to "Transparency" and the color slider needs be changed from black to white
/// </summary>
public class MonsterFade : MonoBehaviour
{
    //the distance where the monster will start to fade
    [Tooltip("Distance where the monster starts to fade")]
    public float fadeDistance = 5f;

    //the minimum distance the monster disappear entirely
    [Tooltip("Distance where the monster disappears entirely from view")]
    public float disappearDistance = 1f;

    // monster materials
    [HideInInspector]
    public Material[] monsterMaterials;

    //maximum alpha value of monster
    [Tooltip("Max alpha value for ghost")]
    public float maxAlpha = 0.6f;

    //save the minDistance if there are many triggers of fading
    [HideInInspector]
    public float minDistance = 2;

    public bool isShadowGhost = false;
    //player position
    Vector3 playerPosition;
    Vector3 monsterPosition;
    float playerDistance;
    bool playerIsWithinFadeDistance = false;
    float alphaValue;
    GameObject player;
    SphereCollider fadeTrigger;

    public void Awake()
    {
        Renderer monsterRenderer = GetComponent<Renderer>();
        // Renderer.materials returns per-renderer copies, so the alpha changes here leave the
        // shared material assets untouched.
        monsterMaterials = monsterRenderer.materials;
    }

    /// <summary>
    /// In the start, set up the collider and alpha of the materials
    /// </summary>
    public void Start()
    {
        fadeTrigger = GetComponent<SphereCollider>();

        if (fadeTrigger == null)
        {
            fadeTrigger = this.gameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
        }

        // The collider is a trigger only. OnTriggerEnter also needs a Rigidbody on the player or
        // on the monster.
        fadeTrigger.isTrigger = true;

        fadeTrigger.radius = fadeDistance;

        minDistance = 2;

        for (int i = 0; i < monsterMaterials.Length; i++)
        {
            Color matColor = monsterMaterials[i].color;
            matColor.a = maxAlpha;

            monsterMaterials[i].color = matColor;
        }


    }

    /// <summary>
    /// Each frame check the distande between player nd monster to vary the transparency
    /// </summary>
    public void Update()
    {
        if (Managers.Instance.m_GameManager.PlayerTransform == null)
            return;

        // Reassigned every frame so a fadeDistance edited at runtime also resizes the trigger.
        fadeTrigger.radius = fadeDistance;

        // if player is within fade radius
        if (playerIsWithinFadeDistance)
        {
            playerPosition = Managers.Instance.m_GameManager.PlayerTransform.position;

            // With the defaults (1, 5, 0.6), 3 units gives InverseLerp 0.5 and alpha 0.3. At 1
            // unit or closer alpha is 0, and at 5 or beyond it is 0.6.
            playerDistance = Vector3.Distance(playerPosition, this.transform.position);

            // if player is exceeding fadeDistance, lerp up alphaValue and set material's alpha to lerped value based on distance
            float lerpedAlpha = Mathf.Lerp(0, maxAlpha, Mathf.InverseLerp(disappearDistance, fadeDistance, playerDistance));

            if (!isShadowGhost)
            {
                // minDistance holds the lowest alpha reached so far and starts at 2, above any
                // alpha. A normal ghost therefore only grows fainter and never recovers while
                // enabled. A shadow ghost follows the distance both ways.
                if (minDistance > lerpedAlpha)
                {
                    minDistance = lerpedAlpha;
                    alphaValue = minDistance;
                }
            }
            else
                alphaValue = lerpedAlpha;

            for (int i = 0; i < monsterMaterials.Length; i++)
            {
                Color matColor = monsterMaterials[i].color;
                // An alpha above maxAlpha is capped back to maxAlpha instead of taking the faded
                // value.
                if (matColor.a <= maxAlpha)
                    matColor.a = alphaValue;
                else
                    matColor.a = maxAlpha;
                monsterMaterials[i].color = matColor;
            }
        }
    }

    /// <summary>
    /// Reset the alpha values of the materials 
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < monsterMaterials.Length; i++)
        {
            Color matColor = monsterMaterials[i].color;
            matColor.a = maxAlpha;

            monsterMaterials[i].color = matColor;
        }

        // Reset above any alpha so the next enable fades from full again.
        minDistance = 2;
    }


    /// <summary>
    /// when something enter the trigger collider, if the object has the tag "player", the player is within fade distance
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            playerIsWithinFadeDistance = true;
        }
    }

    /// <summary>
    /// when something exist the collider, if the object is the player, the player back to normal
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other)
    {

        // Leaving does not restore alpha. The last faded value stays.
        if (other.tag == "Player")
        {
            playerIsWithinFadeDistance = false;
        }
    }



    /// <summary>
    /// Generate the ranges of the material changes
    /// </summary>
    void OnDrawGizmosSelected()
    {
        //fadeDistance

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(this.transform.position, fadeDistance);

        //disappearDistance

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(this.transform.position, disappearDistance);
    }
}
