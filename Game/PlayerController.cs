/*
 * Controls a sprite character driven by a rigidbody. MoveAlongYaw turns it in fixed steps and sets
 * a walking velocity, and LookAt turns it step by step toward a target. Update picks a walking
 * frame facing the camera, adds gravity that follows the slope, and applies everything as one
 * velocity change. Collision callbacks derive GroundNormal and fall from contacts with objects
 * named hit. Collision and trigger callbacks also keep ContactObjects and TriggerObjects listing
 * what is currently touched. An alert icon and a fade effect run on 0.3 s timers, and Update does
 * nothing until act is true.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController:MonoBehaviour{

    public float TurnThreshold = 90f / 4;
    public float MoveSpeed = 0.2f;
    public float Gravity = 4000f;

    public bool fall = true;
    public bool act;
    public GameObject ico;
    public GameObject AlertIcon;
    GameObject cmr;
    SpriteRenderer spr;
    public Sprite[] FrameSprites;
    /// <summary>
    /// Seconds left on the alert-icon and half-transparency effects started by setQes and setVain.
    /// </summary>
    float qec;
    float vain;
    public GameObject[] ContactObjects;
    public GameObject[] TriggerObjects;

    public Vector3 GroundNormal = Vector3.up;
    public float acc;
    /// <summary>
    /// c is the walking-animation time left, set to 0.1 by each MoveAlongYaw; m is how long the
    /// current walk has lasted.
    /// </summary>
    float c;
    float m;
    /// <summary>
    /// Set by the uphill case and otherwise recomputed as !fall. While it is set, Update stays on
    /// the grounded branch even if fall is true.
    /// </summary>
    bool aa;
    Vector3 vec = Vector3.zero;

    bool blk;
    Transform lk;
    /// <summary>
    /// blk and lk hold a pending LookAt turn and its target. f_trg, set by OnTriggerEnter, freezes
    /// horizontal motion.
    /// </summary>
    bool f_trg;

	// Use this for initialization
	public virtual void Start () {
        cmr = GameObject.FindGameObjectWithTag("MainCamera");
        spr = (SpriteRenderer)ico.GetComponent(typeof(SpriteRenderer));
        fall = true;
        setQes(false);
	}

	// Update is called once per frame
	public virtual void Update () {
        if (!act)
            return;
        int di = 0;
        float cd= transform.rotation.eulerAngles.y - cmr.transform.rotation.eulerAngles.y;

        while (cd > 180) cd -= 360;
        while (cd < -180) cd += 360;




        // Rounds the camera-relative yaw into eight 45-degree sectors. cd 0 gives 4.5, so di is 4;
        // cd 100 gives 6.72, so 6; both -180 and 180 give 0 after the modulo.
        di = (Mathf.FloorToInt((cd+180) / 45 + 0.5f))%8;
        
        int i=0;
        if (c > 0)
        {
            c -= Time.deltaTime;
            m+=Time.deltaTime;
            i = (Mathf.FloorToInt(m * 6)%4);
        }
        else
        {
            m=0;
            i=0;
        }
        // Each direction owns three sprites. i cycles 0,1,2,3 at six steps per second and selects
        // offsets 0,1,0,2, so FrameSprites needs at least 24 entries.
        spr.sprite = FrameSprites[di*3+((i&1) << ((i>>1)&1))];



        // LookAt turn: Atan2(x, z) gives the target's yaw in degrees, with 0 along +Z. While the
        // gap is at least TurnThreshold, the yaw moves by that much per frame; once inside, it
        // snaps and ends. With 22.5, turning from 90 to 0 goes 67.5, 45, 22.5, 0, then the next
        // frame snaps and clears blk.
        if (blk)
        {
            Vector3 v = lk.position - transform.position;
            float p = 0;
            v.y = 0;

            p = Mathf.Atan2(v.x , v.z) * 180/3.1415927f;

            cd = transform.rotation.eulerAngles.y - p;
            while (cd > 180) cd -= 360;
            while (cd < -180) cd += 360;

            if (cd >= TurnThreshold || cd <= -TurnThreshold) { }
            else cd = 0;

            if (cd != 0)
            {

                if (cd > 0)
                {
                    float y= transform.rotation.eulerAngles.y - TurnThreshold;

                    Quaternion q = transform.rotation;
                    Vector3 r = q.eulerAngles;
                    r.y = y;
                    q.eulerAngles = r;
                    transform.rotation = q;

                }
                else
                {
                    float y= transform.rotation.eulerAngles.y + TurnThreshold;

                    Quaternion q = transform.rotation;
                    Vector3 r = q.eulerAngles;
                    r.y = y;
                    q.eulerAngles = r;
                    transform.rotation = q;



                }
            }
            else
            {
                float y = p;

	            Quaternion q = transform.rotation;
		        Vector3 r = q.eulerAngles;
			    r.y = y;
			    q.eulerAngles = r;
                transform.rotation = q;

                blk = false;


            }
        }

        // The alert icon takes only the camera's yaw. Its height is scaled by 1/cos of the camera
        // pitch, so a pitch of 60 degrees gives 2; a cosine of exactly 0 leaves the scale
        // unchanged.
        float vvv = cmr.transform.rotation.eulerAngles.y;
        Quaternion a = AlertIcon.transform.rotation;
        Vector3 w = a.eulerAngles;
        w.y = vvv;
        a.eulerAngles = w;
        AlertIcon.transform.rotation = a;

        cd = Mathf.Cos(cmr.transform.rotation.eulerAngles.x * 3.1415927f / 180);
        if (cd != 0)
        {
            float p = 1f / cd;

            Vector3 r = AlertIcon.transform.localScale;
            r.y = p;
            AlertIcon.transform.localScale = r;
        }

        if (qec > 0)
        {
            qec -= Time.deltaTime;
            if (qec <= 0) setQes(false);
        }

        if (vain > 0)
        {
            vain -= Time.deltaTime;
            if (vain <= 0) setVain(false);
        }

        // Horizontal position stays frozen while f_trg is set; only IsTriggerObject clears it.
        if (f_trg) rigidbody.constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        else rigidbody.constraints &= ~ (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ);

        // Airborne: 2000 times dt downward, about 33 per frame at 60 fps.
        if (fall && !aa)
        {
            vec += Vector3.down * Time.deltaTime * 2000;

        }
        else
        {
            Vector3 l = GroundNormal;
            Vector3 m = vec;
            bool f = false;
            float k = 0;
            float p = 0;

            // The ground normal's horizontal part points downhill, so a negative dot with vec's
            // horizontal part means vec heads uphill.
            l.y = m.y = 0;

            if (l != Vector3.zero && m != Vector3.zero)
            {
                if (Vector3.Dot(l.normalized, m.normalized) < 0)
                {
                    // Tilts vec onto the slope, then moves it along the normal until its y is 0.
                    // The normal's y equals cos k, so adding N times -m.y/cos k cancels m.y. Here
                    // cos k is at least 0.7, because stored normals have y above 0.7, and a
                    // straight-up normal has no horizontal part and skips this branch.
                    m = (Quaternion.FromToRotation(Vector3.up, GroundNormal)) * vec;
                    k = Vector3.Angle(Vector3.up, GroundNormal);
                    p = Mathf.Cos(k*3.1415927f / 180);
                    vec = m + (GroundNormal * (-m.y/p));
                    aa=f = true;
                }
            }

            if (!f)
            {
                // Pushes down by 500 times dt while falling, or by MoveSpeed times 40 (8 by
                // default) on ground, then tilts the push into the slope.
                if (fall) vec += Vector3.down * Time.deltaTime * 500;
                else vec += Vector3.down * MoveSpeed*40;

                vec = (Quaternion.FromToRotation(Vector3.up, GroundNormal)) * vec;
                aa = !fall;

            }

        }

        // Cleared after applying, so input and gravity count for this frame only.
        rigidbody.AddForce(vec, ForceMode.VelocityChange);
        vec = Vector3.zero;
        Vector3 vv = cmr.transform.rotation.eulerAngles;

        Quaternion q1 = ico.transform.rotation;
        Vector3 v1 = vv;
        q1.eulerAngles = v1;
        ico.transform.rotation = q1;


	}

    /// <summary>
    /// Turns toward yaw d0 by TurnThreshold per call while the wrapped gap is at least
    /// TurnThreshold. A call within the gap snaps to d0 and sets a horizontal velocity of sin and
    /// cos of the yaw times MoveSpeed times 800, which is 160 by default. Does nothing while f_trg
    /// is set. Each call keeps the walk animation alive for 0.1 s and cancels any LookAt.
    /// </summary>
    public virtual void MoveAlongYaw(float d0)
    {
        if (f_trg) { return; }

        float du = transform.rotation.eulerAngles.y;

        float cd = du - d0;
        while (cd > 180) cd -= 360;
        while (cd < -180) cd += 360;

        if (cd >= TurnThreshold || cd <= -TurnThreshold) { }
        else cd = 0;

        if (cd != 0)
        {

            if (cd > 0)
            {
                float v = transform.rotation.eulerAngles.y - TurnThreshold;

                Quaternion q = transform.rotation;
                Vector3 h = q.eulerAngles;
                h.y = v;
                q.eulerAngles = h;
                transform.rotation = q;







            }
            else
            {
                float v = transform.rotation.eulerAngles.y + TurnThreshold;

                Quaternion q = transform.rotation;
                Vector3 h = q.eulerAngles;
                h.y = v;
                q.eulerAngles = h;
                transform.rotation = q;



            }
        }
        else
        {
            float v = d0;

	        Quaternion q = transform.rotation;
		    Vector3 h = q.eulerAngles;
		    h.y = v;
		    q.eulerAngles = h;
            transform.rotation = q;

            float p = transform.rotation.eulerAngles.y * 3.1415927f / 180;
            vec.x = Mathf.Sin(p) * MoveSpeed * 800;
            vec.z = Mathf.Cos(p) * MoveSpeed * 800;


        }




        c = 0.1f;
        blk = false;
    }

    public virtual void LookAt(Transform l)
    {
        blk = true;
        lk = l;
    }

    /// <summary>
    /// Enabling waits 0.1 s before the body leaves kinematic mode and Update starts; disabling
    /// takes effect as soon as the coroutine runs.
    /// </summary>
    public virtual IEnumerator setAct(bool f)
    {
        if (f)
            yield return new WaitForSeconds(0.1f);

        rigidbody.isKinematic = !f;
        fall = act = f;
    }

    public virtual void setQes(bool f)
    {
        SpriteRenderer s = (SpriteRenderer)AlertIcon.GetComponent(typeof(SpriteRenderer));
        s.enabled = f;
        qec = (!f) ? 0 : 0.3f;
    }

    /// <summary>
    /// Halves ico's alpha for 0.3 s, or restores it to 1.
    /// </summary>
    public virtual void setVain(bool f)
    {
        SpriteRenderer s = (SpriteRenderer)ico.GetComponent(typeof(SpriteRenderer));
        float a = (!f) ? 1f : 0.5f;
        Color c = s.color;
        c.a = a;
        s.color = c;
        vain = (!f) ? 0 : 0.3f;
    }

    /// <summary>
    /// True when o is an entry or an ancestor of one, since IsChildOf also matches the transform
    /// itself. Null entries are skipped, and a null list gives false.
    /// </summary>
    public virtual bool IsContactObject(GameObject o)
    {
        int i = 0;
        if(ContactObjects!=null)
        for (i = 0; i < ContactObjects.Length; i++)
        {
            if (ContactObjects[i] == null) continue;

            if ((o == ContactObjects[i]) || ContactObjects[i].transform.IsChildOf(o.transform))
                return true;
        }
        return false;
    }

    public virtual bool IsTriggerObject(GameObject o)
    {
        int i = 0;
        // Clearing f_trg here is what releases the X/Z freeze and lets MoveAlongYaw move again.
        f_trg=false;
        if(TriggerObjects!=null)
        for (i = 0; i < TriggerObjects.Length; i++)
        {
            if (TriggerObjects[i] == null) continue;

            if ((o == TriggerObjects[i]) || TriggerObjects[i].transform.IsChildOf(o.transform))
                return true;
        }
        return false;
    }

    public virtual bool chkHit(GameObject o)
    {
        return (o.name == "hit") ? true : false;
    }

    public virtual void OnCollisionEnter(Collision co)
    {
        int i = 0;
        int j = 0;
        // Among contacts whose normal y is above 0.7, keeps the most upward one as GroundNormal;
        // fall is true when there is none. A normal with y above 0.999, or no qualifying contact,
        // becomes straight up. Normals with y 0.5 and 0.8 give the 0.8 one and fall false.
        if (chkHit(co.gameObject))
        {
            bool f = false;
            i = 0;
            GroundNormal = Vector3.zero;
            foreach (ContactPoint n in co.contacts)
            {
                Debug.DrawLine(n.point, n.point + (n.normal * 3));

                if (n.normal.y <= 0.7f) continue;
                f=true;
                i = 1;

                if (n.normal.y > GroundNormal.y) GroundNormal = n.normal;

            }

            fall = !f;
            if (i > 0)
            {
                if (!(GroundNormal.y <= 0.999f)) GroundNormal = Vector3.up;
            }
            else GroundNormal = Vector3.up;

            
        }

        // Adds the object once. If it is not listed, the list is rebuilt without nulls and the
        // object is appended, so [A, null, B] plus C gives [A, B, C].
        if (ContactObjects == null)
        {
            ContactObjects = new GameObject[1];
            ContactObjects[0] = co.gameObject;
        }
        else
        {
            for (i = 0; i < ContactObjects.Length; i++)
            {
                if (ContactObjects[i] == null) continue;

                if (ContactObjects[i] == co.gameObject)
                    break;
            }

            if (i >= ContactObjects.Length)
            {

                for (i = j = 0; i < ContactObjects.Length; i++)
                    if (ContactObjects[i] != null) j++;

                GameObject[] h = new GameObject[j + 1];

                for (i = j = 0; i < ContactObjects.Length; i++)
                    if (ContactObjects[i] != null) h[j++] = ContactObjects[i];

                h[j] = co.gameObject;

                ContactObjects = h;
                h = null;


            }
        }

    }

    public virtual void OnCollisionExit(Collision co)
    {
        // Leaving a hit object sets fall until an OnCollisionStay from other ground recomputes it.
        if (chkHit(co.gameObject))
            fall = true;

        if (ContactObjects != null)
        {
            int i = 0;
            int j = 0;
            for (i = 0; i < ContactObjects.Length; i++)
            {
                if (ContactObjects[i] == null) continue;

                if (ContactObjects[i] == co.gameObject)
                    break;
            }

            // Removes the found index by copying around it and keeps any nulls: [A, B, C] without
            // B gives [A, C]. A one-entry list becomes null.
            if (i < ContactObjects.Length)
            {
                if (ContactObjects.Length <= 1) ContactObjects = null;
                else
                {
                    GameObject[] h = new GameObject[ContactObjects.Length - 1];

                    for (j = 0; j < i; j++) h[j] = ContactObjects[j];
                    j++;
                    for (; j < ContactObjects.Length; j++) h[j - 1] = ContactObjects[j];

                    ContactObjects = h;
                    h = null;
                }
            }
        }


    }


    /// <summary>
    /// Recomputes GroundNormal and fall on every physics step of contact, by the same rules as
    /// OnCollisionEnter; the contact list stays unchanged.
    /// </summary>
    public virtual void OnCollisionStay(Collision co)
    {
        int i = 0;

        if (chkHit(co.gameObject))
        {
            bool f = false;
            i = 0;
            GroundNormal = Vector3.zero;

            foreach (ContactPoint n in co.contacts)
            {
                Debug.DrawLine(n.point, n.point + (n.normal * 3));

                if (n.normal.y <= 0.7f) continue;
                f=true;
                i = 1;

                if (n.normal.y > GroundNormal.y) GroundNormal = n.normal;

            }

            fall = !f;
            if (i > 0)
            {
                if (!(GroundNormal.y <= 0.999f)) GroundNormal = Vector3.up;
            }
            else GroundNormal = Vector3.up;

        }





    }


    public virtual void OnTriggerEnter(Collider co)
    {
        if (TriggerObjects == null)
        {
            TriggerObjects = new GameObject[1];
            TriggerObjects[0] = co.gameObject;
        }
        else
        {
            int i = 0;
            int j = 0;
            for (i = 0; i < TriggerObjects.Length; i++)
            {
                if (TriggerObjects[i] == null) continue;

                if (TriggerObjects[i] == co.gameObject)
                    break;
            }

            if (i >= TriggerObjects.Length)
            {

                for (i = j = 0; i < TriggerObjects.Length; i++)
                    if (TriggerObjects[i] != null) j++;

                GameObject[] h = new GameObject[j + 1];

                for (i = j = 0; i < TriggerObjects.Length; i++)
                    if (TriggerObjects[i] != null) h[j++] = TriggerObjects[i];

                h[j] = co.gameObject;

                TriggerObjects = h;
                h = null;


            }
        }

        // Any trigger except an object named Ene(Clone) sets f_trg; OnTriggerExit does not clear
        // it.
        if (co.gameObject.name != "Ene(Clone)") f_trg = true;
    }

    public virtual void OnTriggerExit(Collider co)
    {

        if (TriggerObjects != null)
        {
            int i = 0;
            int j = 0;
            for (i = 0; i < TriggerObjects.Length; i++)
            {
                if (TriggerObjects[i] == null) continue;

                if (TriggerObjects[i] == co.gameObject)
                    break;
            }

            if (i < TriggerObjects.Length)
            {
                if (TriggerObjects.Length <= 1) TriggerObjects = null;
                else
                {
                    GameObject[] h = new GameObject[TriggerObjects.Length - 1];

                    for (j = 0; j < i; j++) h[j] = TriggerObjects[j];
                    j++;
                    for (; j < TriggerObjects.Length; j++) h[j - 1] = TriggerObjects[j];

                    TriggerObjects = h;
                    h = null;
                }
            }
        }

    }
}
