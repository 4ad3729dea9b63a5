using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Makes this transform follow another transform with the same relative path under a "Moto" object,
/// so a second bone hierarchy copies the pose of the first.
/// </summary>
[Serializable]
public class Replicator : MonoBehaviour
{
    private Transform myTransform;

    private Transform myTarget;

    private Transform myRoot;

    private string fullName;

    private int myID;

    private bool canBegin;

    private bool isToRelease;

    private bool killComponent;

    public virtual void Start()
    {
        this.killComponent = false;
        this.myTransform = this.transform;
        this.StartCoroutine(this.Begin());
    }

    public virtual IEnumerator Begin()
    {
        // Copies owned by another networked player stop here, and LateUpdate then destroys the
        // component.
        if (GUIQuabetix.loggedin && this.GetComponent<NetworkView>() != null && !this.GetComponent<NetworkView>().isMine)
        {
            this.killComponent = true;
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        this.fullName = string.Empty;
        Transform trs = this.transform;
        // Walks up the parents to the first ancestor whose name contains "Moto", building the path
        // below it; for example, Hips under Rider gives "Rider/Hips".
        for (; !trs.name.Contains("Moto"); trs = trs.parent)
        {
            this.fullName = trs.name + (!this.fullName.Equals(string.Empty) ? "/" + this.fullName : this.fullName);
        }
        if (GUIQuabetix.loggedin && trs.GetComponent<NetworkView>() != null && !trs.GetComponent<NetworkView>().isMine)
        {
            this.killComponent = true;
            if (!trs.name.Contains("2"))
            {
                // Renaming the remote root makes it count as the second bike when other objects
                // under it run this same check.
                trs.name = "Moto_TRS(Clone)2";
            }
            yield break;
        }
        // A "2" anywhere in the root's name selects the second set of target names.
        this.myID = !trs.name.Contains("2") ? 1 : 2;
        trs = null;
        if (this.myID == 1)
        {
            this.fullName = "Moto(Clone)/" + this.fullName;
            // For example, "RiderGH/Hips" becomes "Moto(Clone)/Rider/Hips", the path passed to
            // GameObject.Find.
            this.fullName = this.fullName.Replace("RiderGH", "Rider");
        }
        else
        {
            this.fullName = "Moto2/" + this.fullName;
            this.fullName = this.fullName.Replace("RiderGH2", "Rider2");
        }
        yield return null;
        // Only the Hips bone copies the world pose; every other bone copies its local pose, which
        // follows once Hips is placed.
        if (this.gameObject.name.Equals("Hips"))
        {
            this.isToRelease = true;
        }
        if (GameObject.Find(this.fullName) != null)
        {
            this.myTarget = GameObject.Find(this.fullName).transform;
        }
        this.myRoot = this.transform.root;
        this.canBegin = true;
    }

    public virtual void LateUpdate()
    {
        if (this.killComponent)
        {
            UnityEngine.Object.Destroy(this);
        }
        // On the frame the target is first found, no pose is copied; copying starts on the next
        // frame.
        if (this.myTarget == null && GameObject.Find(this.fullName) != null)
        {
            this.myTarget = GameObject.Find(this.fullName).transform;
        }
        else
        {
            if (this.myTarget == null && GameObject.Find(this.fullName) == null)
            {
                return;
            }
            // During replay the object is detached from its parent and takes the target's world
            // pose, even before Begin sets canBegin.
            if (GUISettingss.isOnReplay)
            {
                if (this.myTarget != null)
                {
                    if (this.myTransform.parent != null)
                    {
                        this.myTransform.parent = null;
                    }
                    this.myTransform.position = this.myTarget.position;
                    this.myTransform.rotation = this.myTarget.rotation;
                }
            }
            else
            {
                if (!this.canBegin)
                {
                    return;
                }
                // Outside replay, nothing is copied until Begin has set canBegin after its
                // half-second wait.
                if (this.isToRelease)
                {
                    this.myTransform.position = this.myTarget.position;
                    this.myTransform.rotation = this.myTarget.rotation;
                }
                else
                {
                    this.myTransform.localPosition = this.myTarget.localPosition;
                    this.myTransform.localRotation = this.myTarget.localRotation;
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
