using UnityEngine;

/// <summary>
/// Gives each diamond a random uniform scale between 0.5 and 1 when it starts.
/// </summary>
public class AddDiamond : MonoBehaviour
{
    Rigidbody2D r2d;

    // Start is called before the first frame update
    void Start()
    {
        r2d = transform.GetComponent<Rigidbody2D>();

        float Scale = UnityEngine.Random.Range(0.5f, 1.0f);

        transform.localScale = new Vector3(Scale, Scale, Scale);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }
}
