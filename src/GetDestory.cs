using UnityEngine;

using System.Collections;

public class GetDestory : MonoBehaviour
{
    void Start()
    {
        if (transform.name.Contains("Boom"))
        {
            StartCoroutine(OpenAnother());
            StartCoroutine(WaitForDes());
        }
        else if (transform.name.Contains("NewB"))
        {
            StartCoroutine(WaitForDes2());
        }
        else if (transform.name.Contains("BombNew"))
        {
            StartCoroutine(WaitForDes4());
        }
    }

    void Update()
    {

    }

    public void GetDes()
    {
        Destroy(gameObject);
    }

    IEnumerator OpenAnother()
    {
        yield return new WaitForSeconds(0.1f);
        transform.GetChild(1).gameObject.SetActive(true);
        StartCoroutine(OpenLastOne());
        yield return new WaitForSeconds(0.1f);
        Destroy(transform.GetChild(0).gameObject);
    }

    IEnumerator OpenLastOne()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject Eg = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/NewB"), transform.position, Quaternion.identity, transform.parent);
        yield return new WaitForSeconds(0.1f);
        Destroy(transform.GetChild(0).gameObject);
    }

    IEnumerator WaitForDes()
    {
        yield return new WaitForSeconds(0.6f);
        GetDes();
    }


    IEnumerator WaitForDes2()
    {
        yield return new WaitForSeconds(0.24f);
        GetDes();
    }


    IEnumerator WaitForDes4()
    {
        yield return new WaitForSeconds(0.8f);
        GetDes();
    }
}
