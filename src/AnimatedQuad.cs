/*
 * Shows one sprite-sheet quad whose visibility and frame follow the animationPercentage of a
 * SpreadEffect. Start hides the quad and an optional child named Fire. PlayQuad then supplies the
 * manager and a progress window. While started, Update shows the quad, the fire and the particles
 * once progress reaches the window start. Inside the window it maps the progress to a frame, which
 * sets both the texture offset and the spot for the progressive particles. When progress drops
 * below the window start or to zero, it hides everything again.
 */
using UnityEngine;

/*
 *  Child class for SpreadEffects (needed for starting and ending effects)
 */

public class AnimatedQuad : MonoBehaviour
{
    float delay;
    bool playing;
    public int frames;
    Material mat;
    Renderer rend;

    //fire
    Renderer rend_fire;
    Material mat_fire;
    bool fireexist;

    bool started;
    bool retracting;

    float delayRetract;

    // active spread effect
    SpreadEffect effectManager;

    //timefromstart

    public Vector2 startEndAnimValues;

    // birth effect particle system
    public ParticleSystem birthParticles;
    bool birthPartInstantiated;

    // idle effect particle system
    public ParticleSystem idleParticles;
    bool idlePartInstantiated;

    //progressive effect particle system
    public ParticleSystem progressiveEffect;
    public Transform[] progressionSpots;
    bool progressPartInstantiated;

    // Use this for initialization
    void Start ()
    {

        rend = GetComponent<Renderer>();
        rend.enabled = false;

        // rend.material gives this renderer its own material instance, so changing the texture
        // offset affects only this quad.
        mat = rend.material;


        // fire
        fireexist = false;

        // The Fire child is optional; fireexist records whether it was found, so Update skips the
        // fire renderer when it is absent.
        if (transform.FindChild("Fire") != null)
        {
            fireexist = true;
            rend_fire = transform.FindChild("Fire").gameObject.GetComponent<Renderer>();
            rend_fire.enabled = false;
            mat_fire = rend_fire.material;
        }

        

    }

    //set effect to start playing
    public void PlayQuad(Vector2 _startEndTimeValues, SpreadEffect _effectManager)
    {
        started = true;
        effectManager = _effectManager;
        // x is the progress value at which the quad appears and y the value at which its last
        // frame is reached; y must be greater than x for the frame math in Update.
        startEndAnimValues = _startEndTimeValues;

    }

    public void Retract()
    {
        // Clearing started freezes the quad in its current frame and visibility, because Update
        // acts only while started is true.
        started = false;
        retracting = true;
    }

    void PlayIdleParticles()
    {
        if(idleParticles != null)
        {
            if (!idlePartInstantiated)
            {
                idlePartInstantiated = true;
                // The prefab reference is replaced by the clone, so together with the flag only
                // one copy is created, and later calls just restart it.
                idleParticles = Instantiate(idleParticles.gameObject).GetComponent<ParticleSystem>();
                idleParticles.transform.SetParent(transform, false);
                idleParticles.transform.localPosition = Vector3.zero;
                idleParticles.Play();

            }
            else
            {
                if (!idleParticles.isPlaying)
                {
                    idleParticles.Play();
                }
            }
        }
    }

    void PlayProgressiveEffect(int _curFrame)
    {
        if(progressiveEffect != null && progressionSpots.Length > 0)
        {
            if (effectManager.isGrowing)
            {

            
                if (!progressPartInstantiated)
                {
                    progressPartInstantiated = true;
                    progressiveEffect = Instantiate(progressiveEffect.gameObject).GetComponent<ParticleSystem>();
                    progressiveEffect.transform.SetParent(transform, false);
                    progressiveEffect.transform.localPosition = progressionSpots[0].localPosition;
                    progressiveEffect.Play();

                }
                else
                {
                    if (!progressiveEffect.isPlaying)
                    {
                        progressiveEffect.Play();
                    }

                    // The frame index also indexes progressionSpots; once it runs past the last
                    // spot, the effect is stopped.
                    if (_curFrame < progressionSpots.Length)
                    {
                        progressiveEffect.transform.localPosition = progressionSpots[_curFrame].localPosition;

                    }
                    else { progressiveEffect.Stop(); }
                }
            }
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if(started)
        {
            if ((effectManager.animationPercentage > 0) && (effectManager.animationPercentage >= startEndAnimValues.x))
            {
                if (!rend.enabled)
                {
                    rend.enabled = true;
                    if (birthParticles != null)
                    {
                        birthParticles.Play();
                    }

                    if (fireexist)
                    {
                        rend_fire.enabled = true;
                    }
                }
                
                // play idle particles
                PlayIdleParticles();


                // Maps progress inside the window to a frame: with x = 0.2, y = 0.6, frames = 4
                // and progress 0.5, (0.3 / 0.4) * 4 = 3.
                float curFrame = ((effectManager.animationPercentage - startEndAnimValues.x)/(startEndAnimValues.y - startEndAnimValues.x)) * frames;
                curFrame = Mathf.Clamp(Mathf.FloorToInt(curFrame), 0, frames);
                
                PlayProgressiveEffect((int)curFrame);
                


                // Turns the frame into a horizontal UV offset in steps of 1/frames, capped at the
                // last frame: frame 3 of 4 gives 0.75, and frame 4 is also held at 0.75.
                curFrame = Mathf.Clamp(curFrame * (1.0f / frames),0, 1.0f - (1.0f / frames));


                mat.SetTextureOffset("_MainTex", new Vector2(curFrame ,0));
            }

            else if(effectManager.animationPercentage < startEndAnimValues.x || effectManager.animationPercentage == 0)
            {
                if (rend.enabled)
                {
                    rend.enabled = false;
                    if(idleParticles != null && idleParticles.isPlaying)
                    {
                        idleParticles.Stop();
                    }

                    if (fireexist)
                    {
                        rend_fire.enabled = false;
                    }
                }
            }

        }

    }
}
