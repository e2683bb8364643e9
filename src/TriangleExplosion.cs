/*
 * Coroutine, run through StartCoroutine, that breaks the object's mesh into separate GameObjects,
 * one per triangle. Each piece gets the submesh's material, a collider and a rigidbody pushed by
 * an explosion force, and is destroyed after 5 to 10 seconds. The original renderer is hidden, and
 * after one second the object is destroyed if destroy is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TriangleExplosion : MonoBehaviour
{
  public IEnumerator SplitMesh (bool destroy)
  {
    // Without a mesh filter or a skinned mesh renderer there is nothing to split.
    if (GetComponent<MeshFilter>() == null && GetComponent<SkinnedMeshRenderer>() == null)
      yield break;
    if (GetComponent<Collider>()) {
      GetComponent<Collider>().enabled = false;
    }
    Mesh M = new Mesh();
    if (GetComponent<MeshFilter>()) {
      // Reading MeshFilter.mesh gives this renderer its own mesh instance; for a skinned renderer
      // the shared mesh data is read, not a baked current pose.
      M = GetComponent<MeshFilter>().mesh;
    }
    else if (GetComponent<SkinnedMeshRenderer>()) {
      M = GetComponent<SkinnedMeshRenderer>().sharedMesh;
    }
    Material[] materials = new Material[0];
    if (GetComponent<MeshRenderer>()) {
      materials = GetComponent<MeshRenderer>().materials;
    }
    else if (GetComponent<SkinnedMeshRenderer>()) {
      materials = GetComponent<SkinnedMeshRenderer>().materials;
    }
    Vector3[] verts = M.vertices;
    Vector3[] normals = M.normals;
    Vector2[] uvs = M.uv;
    for (int submesh = 0; submesh < M.subMeshCount; submesh++) {

      // Each group of three indices is one triangle; materials is indexed by submesh, so it needs
      // an entry for every submesh.
      int[] indices = M.GetTriangles(submesh);

      for (int i = 0; i < indices.Length; i += 3) {
        Vector3[] _newVerts = new Vector3[3];
        Vector3[] _newNormals = new Vector3[3];
        Vector2[] _newUVs = new Vector2[3];
        int i2;
        for (int n = 0; n < 3; n += 1) {

          // этот элемент вершины
          i2 = indices[i + n];
          _newVerts[n] = verts[i2];
          // The source mesh needs uv and normal entries for every vertex the triangles use.
          _newUVs[n] = uvs[i2];
          _newNormals[n] = normals[i2];
        }
        Mesh mesh = new Mesh();
        mesh.vertices = _newVerts;
        mesh.normals = _newNormals;
        mesh.uv = _newUVs;

        // The triangle is listed in both windings so both faces render.
        mesh.triangles = new int[] { 0, 1, 2, 2, 1, 0 };

        // Names restart at 0 in each submesh, so names can repeat.
        GameObject triangle = new GameObject("Triangle " + (i / 3));
        triangle.layer = LayerMask.NameToLayer("Particle");
        triangle.transform.position = transform.position;
        triangle.transform.rotation = transform.rotation;
        triangle.AddComponent<MeshRenderer>().material = materials[submesh];
        triangle.AddComponent<MeshFilter>().mesh= mesh;
        triangle.AddComponent<BoxCollider>();
        // The blast point is randomized within half a unit sideways and up to half a unit above;
        // the integer Random.Range gives a force of 300 to 499 with radius 5.
        Vector3 explodePos = new Vector3(transform.position.x + Random.Range(-0.5F, 0.5F), transform.position.y + Random.Range(0F, 0.5F), transform.position.z + Random.Range(-0.5F, 0.5F));
        triangle.AddComponent<Rigidbody>().AddExplosionForce(Random.Range(300, 500), explodePos, 5);
        Object.Destroy(triangle, 5F + Random.Range(0F, 5F));
      }
    }

    // The original is hidden at once; the one-second wait only delays the optional destroy.
    GetComponent<Renderer>().enabled = false;
    yield return new WaitForSeconds(1F);

    if (destroy) {
      Object.Destroy(this.gameObject);
    }
  }


}
