using UnityEngine;

public class OldLady : MonoBehaviour
{
    public float FadingOutDistance; 
    public bool isInIdleState;
   
    private float playerDistance;

    private void Update()
    {
        playerDistance = Vector3.Distance(this.transform.position, Managers.Instance.m_GameManager.PlayerTransform.position);

        //If the player walk up to the monster, the monster will disappear
        if (playerDistance <= FadingOutDistance && this.gameObject.activeInHierarchy)
        {
            // The sound plays before deactivating. An inactive object gets no Update, so this
            // fires once per enable.
            Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Monsters/Ghost Lady/FADING_AWAY", true); //Play the FADING_AWAY sound effect 
            gameObject.SetActive(false);
        }
    }
    //Change the state of the monster
    public void SetState(bool isInIdleState)
    {
        Animator anim = gameObject.GetComponent<Animator>();//Get the animator componenet

        // The parameter decides here, not the field with the same name. RingBell is true only when
        // not idle.
        if (isInIdleState)
            anim.SetBool("RingBell", false);
        else
            anim.SetBool("RingBell", true);
    }
}
