using UnityEngine;

public class ProjectileManager : MonoBehaviour
{
    public int CampNumber;
    public float LossValue;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// When projectiles from opposing camps meet, both are destroyed. Projectiles from the same
    /// camp stay.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D Col)
    {
        if(Col.gameObject.tag == "Projectile" && Col.gameObject.GetComponent<ProjectileManager>().CampNumber != CampNumber)
        {
            Destroy(Col.gameObject);
            Destroy(this.gameObject);
        }
    }
}
