using UnityEngine;
using System.Collections.Generic;

/*********************************************************************************************
 *
 * »»»»»»»»»»»»»»»»»»»»»»»»»»»»» SPB VEHICLE PHYSICS 2.0 ««««««««««««««««««««««««««««««««««««««««
 *
 * This controller can be thought of as 'deformation' controller, it deforms the mesh you apply
 * it to on collision, represineting true damage done to the car
 * 
 ********************************************************************************************/

[AddComponentMenu("SPB Vehicle Physics 2.0/Utillity/VehicleDamageController")]
public class VehicleDamageController : MonoBehaviour 
{
    // the meshes that can be deformed
    [Tooltip("the meshes that can be deformed")]
    public MeshFilter[] DeformMeshes;

    // obtains the permanent position of each mesh's verts for maintainability
    private Dictionary<MeshFilter, Vector3[]> permaVerts = new Dictionary<MeshFilter, Vector3[]>();

    // collision force multiplier
    [Tooltip("collision force multiplier")]
    public float maxDamage = 0.6f;
    public float maxCollisionPower = 50f;

    // like a giant sphere around the car, think of this as the damage radius
    [Tooltip("like a giant sphere around the car, think of this as the damage radius")]
    public float destroyRange = 0.7f;

    private float sqrDestRange;

    // the bias towards the direction the deformed mesh travels
    [Tooltip("the bias towards the direction the deformed mesh travels")]
    public float directionManipulator = 0.95f;

    // how fast the mesh's vertices return to their original position
    [Tooltip("how fast the mesh's vertices return to their original position")]
    public float repairSpeed = 1f;


    bool sleep = true;
    void Start()
    {
        // Stored squared so the per-vertex range test can compare sqrMagnitude without a square
        // root; a destroyRange of 0.7 gives 0.49.
        sqrDestRange = (destroyRange) * (destroyRange);

        foreach (MeshFilter meshes in DeformMeshes)
        {
            // Snapshot of the undamaged vertices, which Repair steers the mesh back toward.
            permaVerts[meshes] = meshes.mesh.vertices;
        }
    }
   
    // For performence and racing games, I used collisionenter rather than collisionstay.
    void OnCollisionEnter(Collision other)
    {
        sleep = false;
        if (other.contacts.Length > 0)
        {
            for (int i = 0; i < other.contacts.Length; i++)
            {
                Vector3 position = other.contacts[i].point;
                Vector3 velocity = other.relativeVelocity;

                Vector3 dir = transform.position - position;

                // Impact speed is scaled by how squarely the contact normal points toward the car
                // centre, so glancing contacts give little force and opposing ones go negative.
                float force = velocity.magnitude * Vector3.Dot(other.contacts[i].normal, dir.normalized);

                // Normalised to 0..1 against maxCollisionPower: with 50, a force of 25 gives 0.5,
                // and anything at or above 50 gives 1. Negative values clamp to 0 and leave the
                // mesh unchanged.
                OnMeshForce(position, Mathf.Clamp01(force / maxCollisionPower));
            }
        }
    }


    void OnMeshForce(Vector4 originPosAndForce)
    {
        OnMeshForce(new Vector3(originPosAndForce.x, originPosAndForce.y, originPosAndForce.z), originPosAndForce.w);
    }

    // This will take the meshes inside the array and deform the vertices that are within the 'destroyrange'
    void OnMeshForce(Vector3 originalPos, float force)
    {
        force = Mathf.Clamp01(force);

        for (int i = 0; i < DeformMeshes.Length; i++)
        {
            Vector3[] verts = DeformMeshes[i].mesh.vertices;

            for (int j = 0; j < verts.Length; j++)
            {
                Vector3 vertPos = Vector3.Scale(verts[j], transform.localScale);

                Vector3 worldPos = DeformMeshes[i].transform.position + (DeformMeshes[i].transform.rotation * vertPos);

                Vector3 direction = worldPos - originalPos;
                Vector3 dir = transform.position - worldPos;
                dir.y = 0;

                if (direction.sqrMagnitude < sqrDestRange)
                {
                    // t is 0 at the impact point and approaches 1 at the edge of the damage
                    // sphere.
                    float t = Mathf.Clamp01(direction.sqrMagnitude / sqrDestRange);

                    // Damage fades linearly with squared distance: with maxDamage 0.6, a vertex at
                    // t 0.5 moves 0.3 times the force.
                    float weakness = 1 * (1 - t) * maxDamage;
                    float damageForce = force * weakness;

                    // The push is blended between pointing away from the impact and a flat pull
                    // toward the car centre, then turned into local space so it can be added to
                    // the vertex, by the rotation of the mesh that holds it.
                    Vector3 inflDirLocal = Quaternion.Inverse(DeformMeshes[i].transform.rotation) * Vector3.Slerp(direction, dir, directionManipulator).normalized * damageForce;

                    verts[j] += inflDirLocal;
                }
            }

            DeformMeshes[i].mesh.vertices = verts;
            DeformMeshes[i].mesh.RecalculateBounds();
        }
    }

    // set repair to true to repair the model.
    public void Repair(bool repair)
    {
        // Does nothing until the first collision.
        if (!sleep && repair)
        {
            foreach (MeshFilter meshes in DeformMeshes)
            {
                Vector3[] verts = meshes.mesh.vertices;

                for (int i = 0; i < verts.Length; i++)
                {
                    // Each call closes a deltaTime * repairSpeed share of the remaining gap, so at
                    // 60 fps with speed 1 about a sixtieth per frame, slowing as the shape nears
                    // the original.
                    verts[i] += (permaVerts[meshes][i] - verts[i]) * (Time.deltaTime * repairSpeed);
                }

                meshes.mesh.vertices = verts;
                meshes.mesh.RecalculateBounds();
                meshes.mesh.RecalculateNormals();
            }
        }
    }
}
