/*
 * Keeps up to six recent hit points on a shield and feeds them to the shield's material as _Pos_0
 * through _Pos_5. Each entry is a local-space position with an intensity in w. OnHit writes into a
 * ring buffer, accepting at most one hit per ReactSpeed seconds. Update then fades every intensity
 * toward zero.
 */
using UnityEngine;

//
// Usage: attach this script to a shield object
//        adjust shader properties to match with the shield material
//
[AddComponentMenu("Forge3D/Force Field/Force Field")]
public class Forcefield_Mobile : MonoBehaviour
{
    Material mat;
    MeshFilter mesh;

    int[] shaderPropsID;
    Vector4[] shaderProps;
    int curProp;
    int interpolators = 6;
    float curTime = 0;

    public float DecaySpeed = 2.0f;
    public float ReactSpeed = 0.1f;
    public GameObject shield;
    public bool CollisionEnter = false;


    void Start()
    {
        //access renderer:
        mat = shield.GetComponent<Renderer>().material;
        //access mesh:
        mesh = shield.GetComponent<MeshFilter>();

        //init props:
        shaderPropsID = new int[interpolators];
        for (int i = 0; i < interpolators; i++)
        {
            shaderPropsID[i] = Shader.PropertyToID("_Pos_" + i.ToString());
        }
        shaderProps = new Vector4[interpolators];
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        if (CollisionEnter)
        {
            // Because OnHit resets the timer, only the first contact of a collision normally
            // passes the ReactSpeed gate.
            foreach (ContactPoint contact in collisionInfo.contacts)
            {
                OnHit(contact.point);
            }
        }
    }

    public void OnHit(Vector3 hitPoint, float hitAlpha = 1f)
    {
        if (curTime >= ReactSpeed)
        {
            Vector4 hit;

            // Stored in the shield mesh's local space so the mark stays put as the shield moves.
            hit = mesh.transform.InverseTransformPoint(hitPoint);
            hit.w = Mathf.Clamp(hitAlpha, 0, 1f);

            shaderProps[curProp] = hit;
            curTime = 0;
            curProp++;
            // Wraps to slot 0, so the seventh hit overwrites the oldest one.
            if (curProp == interpolators)
            {
                curProp = 0;
            }
        }
    }

    void FadeMask()
    {
        for (int i = 0; i < interpolators; i++)
        {
            Vector4 hit = shaderProps[i];
            hit.w = 0;
            // Only w fades: with DecaySpeed 2 and a 0.02 s frame, t is 0.04, so intensity drops 4%
            // per frame while the position is kept.
            shaderProps[i] = Vector4.Lerp(shaderProps[i], hit, Time.deltaTime * DecaySpeed);
            mat.SetVector(shaderPropsID[i], shaderProps[i]);
        }
    }

    void Update()
    {
        curTime += Time.deltaTime;
        FadeMask();
    }
}
