/*
 * Spawns a pickup with a random bonus type, plays its intro animation and only then enables its
 * collider. When Use is called, it hides the pickup, plays its effects and instantiates the
 * matching bonus prefab under the "_Bonus_" object before destroying itself. Start must run before
 * Use, because it sets the collider, the smoke system and the type.
 */
using UnityEngine;
using System.Collections;

public class Bonus_Item : MonoBehaviour {

    public ParticleSystem ps_system;

    public SpriteRenderer sp_rend, back;

    public AudioSource audio;

    public Animation anim;

    public Sprite[] sprites;//0 - checker, 1 - wave, 2 - slow

    public GameObject[] bonuses;//0 - checker, 1 - wave, 2 - slow

    Bonus_Type _type;

    Collider2D col;

    ParticleSystem ps_system_smoke;

    void Start()
    {
        this.gameObject.name = "bonus";

        col = GetComponent<Collider2D>();
        // The collider stays off until Ready enables it after the animation clip's length, so the
        // pickup cannot be collected mid-animation.
        col.enabled = false;

        anim.Play();
        StartCoroutine(Ready(anim.clip.length));

        ps_system_smoke = GameObject.Find("Smoke").GetComponent<ParticleSystem>();

        // Integer Random.Range excludes its upper bound, so i is 1 or 2, and sprite indices follow
        // the order noted on sprites.
        int i = Random.Range(1, 3);

        if(i == 0)
        {
            _type = Bonus_Type.checker;
            sp_rend.sprite = sprites[0];
        }

        if (i == 1)
        {
            _type = Bonus_Type.wave;
            sp_rend.sprite = sprites[1];
        }

        if (i == 2)
        {
            _type = Bonus_Type.slow;
            sp_rend.sprite = sprites[2];
        }

    }

    IEnumerator Ready(float t)
    {
        yield return new WaitForSeconds(t);
        col.enabled = true;
    }

    public void Use()
    {
        ps_system.Play();
        sp_rend.enabled = false;
        back.enabled = false;
        col.enabled = false;

        if (Menu.sounds)
            audio.Play();

        switch(_type)
        {
            case Bonus_Type.checker:

                break;

            case Bonus_Type.wave:
                GameObject wave_bonus = Instantiate(bonuses[1]);
                ps_system_smoke.Play();
                wave_bonus.transform.parent = GameObject.Find("_Bonus_").transform;
                wave_bonus.transform.localPosition = new Vector3(0f, -6.38f, -7f);
                break;

            case Bonus_Type.slow:
                GameObject slow_bonus = Instantiate(bonuses[2]);
                ps_system_smoke.Play();
                slow_bonus.transform.parent = GameObject.Find("_Bonus_").transform;
                slow_bonus.transform.localPosition = new Vector3(0f, -4.84f, -7f);
                break;
        }

        // The two-second delay gives the particle and audio effects time to play before the object
        // is removed.
        Destroy(gameObject, 2.0f);
    }
}
