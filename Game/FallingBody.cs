/*
 * Drives a physics body that falls with a steadily growing downward push until it rests on ground
 * flatter than a set slope. It also turns up to two attached objects to match the cameras'
 * rotations. Collision callbacks record the most upward contact normal from objects that chkHit
 * accepts, and udFall turns that record into fall on the next Update. Touching a moving rigidbody
 * opens a short window that lifts the X/Z freeze; once the body is still again, X/Z are frozen.
 * Update does nothing until act is true, which setAct sets.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FallingBody:MonoBehaviour{

    public bool fall = true;
    public bool act;
    public GameObject ico;
    public GameObject ico_;
    GameObject cmr;
    GameObject cmr_;
    public float acc;
    public float moveHoldTimer,moveHoldAmount;

    /// <summary>
    /// One frame's velocity change: Update adds gravity to it, applies it with
    /// ForceMode.VelocityChange and resets it to zero, so anything added from outside counts for
    /// one frame only.
    /// </summary>
    public Vector3 vec = Vector3.zero;

	// Use this for initialization
	public virtual void Start () {
        cmr = GameObject.FindGameObjectWithTag("MainCamera");
        cmr_ = GameObject.Find("/PLR/PLR_view");
        fall=true;
        moveHoldTimer=moveHoldAmount=0;
	}
	
	// Update is called once per frame
	public virtual void Update () {
        if (!act)
            return;
        Vector3 v;

        if (ico != null)
        {
            v = cmr.transform.rotation.eulerAngles;
            Quaternion r = ico.transform.rotation;
            r.eulerAngles = v;
            ico.transform.rotation = r;
        }

        if (ico_ != null)
        {
            v = cmr_.transform.rotation.eulerAngles;
            Quaternion r = ico_.transform.rotation;
            r.eulerAngles = v;
            ico_.transform.rotation = r;
        }



        if (rigidbody != null)
        {
            udFall();

            // OnCollisionStay sets moveHoldTimer to 0.6 while touching a moving rigidbody. X/Z are
            // released only after more than 0.5 s of accumulated hold time, and moveHoldAmount is
            // then capped at 0.5.
            if (moveHoldTimer > 0)
            {
                moveHoldAmount += Time.deltaTime;
                if (moveHoldAmount > 0.5f)
                {
                    rigidbody.constraints &= ~(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ);
                    moveHoldAmount = 0.5f;
                }

                moveHoldTimer -= Time.deltaTime;
            }

            if (moveHoldTimer <= 0)
            {
                if (rigidbody.velocity.magnitude <= 0.01f)
                {
                    rigidbody.constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
                    moveHoldAmount = 0;
                }
            }
            
        }

        if (rigidbody != null)
        {
            // acc grows by dt squared times 4000 on each falling frame. At 60 fps that is about
            // 1.11, so successive frames push down by 1.11, 2.22, 3.33. A nonzero vec keeps this
            // running even on ground.
            if (fall || vec != Vector3.zero)
            {
                acc += Time.deltaTime * Time.deltaTime * 4000;
                vec += Vector3.down * acc;
            }
            else acc = 0;

            rigidbody.AddForce(vec,ForceMode.VelocityChange);
            vec = Vector3.zero;

        }





    }

    float ny;
    public float LastGroundNormalY;
    bool nyf;
    /// <summary>
    /// Sets fall and act at once. When enabling, it clears the recorded ground normal after 0.1 s,
    /// so the body falls until new contacts arrive. As an iterator, its body runs only when driven,
    /// for example by StartCoroutine.
    /// </summary>
    public virtual IEnumerator setAct(bool f)
    {
        fall = act = f;

        yield return new WaitForSeconds(0.1f);

        if (f)
        {
            ny = LastGroundNormalY = 0;
            nyf = false;
        }
    }

    public virtual IEnumerator Activate(bool f)
    {
        yield return new WaitForSeconds(0.1f);
        rigidbody.constraints &= ~RigidbodyConstraints.FreezePosition;
    }

    public virtual bool chkHit(GameObject o)
    {
        return ((o.name == "hit") || (o.transform.Find("hit") != null)) ? true : false;
    }


    public virtual void OnCollisionEnter(Collision co)
    {
        if (chkHit(co.gameObject))
        {
            foreach (ContactPoint n in co.contacts)
            {
                Debug.DrawLine(n.point, n.point + (n.normal * 3));

                if (n.normal.y > ny) ny = n.normal.y;


            }



        }

        // Set for any object, so the next udFall copies ny into LastGroundNormalY, leaving 0 if no
        // accepted contact was seen.
        nyf = true;

    }

    public virtual void OnCollisionExit(Collision co)
    {
        nyf = true;
    }


    public virtual void OnCollisionStay(Collision co)
    {

        Rigidbody o = (Rigidbody)co.gameObject.GetComponent(typeof(Rigidbody));
        if (o != null)
        {
            if (o.velocity.magnitude > 0.01f)
            {
                moveHoldTimer = 0.6f;
            }
        }

        if (chkHit(co.gameObject))
        {
            foreach (ContactPoint n in co.contacts)
            {
                Debug.DrawLine(n.point, n.point + (n.normal * 3));

                if (n.normal.y > ny) ny = n.normal.y;


            }
        }

        nyf = true;



    }

    public virtual void udFall()
    {
        if (nyf)
        {
            LastGroundNormalY = ny;
            ny = 0;
            nyf = false;
        }

        // Ground counts only when its normal y is above 0.7, a slope under about 45.6 degrees: 0.8
        // stops the fall, 0.6 keeps it.
        fall = (LastGroundNormalY > 0.7f) ? false : true;
    }



}
