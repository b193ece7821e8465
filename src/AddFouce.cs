/*
 * Returns the object to its start position when it keeps bouncing sideways. Each collision records
 * the object hit and this object's local y. A hit on Left right after a hit on Right, less than 30
 * units higher or lower, sets CanDes and starts two coroutines. ReturnToStart waits 3 seconds,
 * disables the collider, tweens back to the start over 0.5 seconds, then re-enables the collider,
 * hides the object and resets its pose. WaitToCancelReturn stops that return once CanDes turns
 * false. With GameManager.Instance.AutoOff set, touching a Down-tagged object hides and resets it
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AddFouce : MonoBehaviour
{
    Vector3 startPos;
    Rigidbody2D playerRigidbody;
    float MaxSpeed = 1f;

    GameObject LastGet;
    float LastGetY;
    bool CanDes;

    float timer;

    void Start()
    {
        startPos = transform.localPosition;

        playerRigidbody = transform.GetComponent<Rigidbody2D>();
        LastGet = this.gameObject;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (CanDes)
        {
            // Hitting an Enemy clears CanDes, and WaitToCancelReturn then stops the pending return.
            if (collision.transform.tag=="Enemy")
            {
                CanDes = false;
            }
        }

        if (LastGet!=null)
        {
            if (collision.gameObject.name == "Left" && LastGet.transform.name == "Right")
            {
                // Only a Right-then-Left sequence at nearly the same height counts; Left then
                // Right does not start a return.
                if (Mathf.Abs(transform.localPosition.y-LastGetY)<30)
                {
                    CanDes = true;
                    StartCoroutine("WaitToCancelReturn");
                    StartCoroutine("ReturnToStart");
                }
            }
        }

        LastGet = collision.gameObject;
        LastGetY = transform.localPosition.y;

        if (GameManager.Instance.AutoOff)
        {
            if (collision.gameObject.tag == "Down")
            {
                if (CanDes)
                {
                    CanDes = false;
                }
                transform.gameObject.SetActive(false);

                transform.localPosition = startPos;
                transform.localRotation = Quaternion.identity;
            }
        }
    }

    IEnumerator WaitToCancelReturn()
    {
        yield return new WaitUntil(()=>CanDes==false);
        StopCoroutine("ReturnToStart");
        StopCoroutine("WaitToCancelReturn");
    }

    IEnumerator ReturnToStart()
    {
        yield return new WaitForSeconds(3f);
        transform.GetComponent<CircleCollider2D>().enabled = false;

        transform.DOLocalMove(startPos, 0.5f).OnComplete(() =>
        {
            transform.GetComponent<CircleCollider2D>().enabled = true;
            transform.gameObject.SetActive(false);
            transform.localPosition = startPos;
            transform.localRotation = Quaternion.identity;
        });
    }

    private void OnCollisionStay2D(Collision2D collision)
    {

    }
}
