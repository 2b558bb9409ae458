/*
 * Builds a random island object: a quad primitive whose mesh is swapped for a truncated pyramid
 * with a flat top, four sloping sides and no bottom face. CreateIsland loads the land material,
 * asks GenerateIslandMesh for the shape, then gives the object a random yaw and horizontal scale,
 * a name from its truncated x and z, and the World layer. ApplyNoise supplies the uniform jitter
 * for every corner.
 */
using UnityEngine;

public static class IslandFactory {

    private static Material islandMaterial;

    public static GameObject CreateIsland(Vector3 pos) 
    {
		// The material is reloaded on every call and kept in the static field.
		islandMaterial = Resources.Load ("Materials/Land") as Material;
        GameObject island = GameObject.CreatePrimitive(PrimitiveType.Quad);
        Mesh islandMesh = GenerateIslandMesh();

        island.renderer.castShadows = false;


        MeshFilter islandMeshFilter = island.GetComponent<MeshFilter>();
        islandMeshFilter.mesh.Clear();
        islandMeshFilter.mesh = islandMesh;

        island.renderer.material = islandMaterial;

        island.transform.position = pos;
        island.transform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
        // Example: position (12.7, 0, -3.2) gives "Island_(12;-3)", since casting to int truncates
        // toward zero.
        island.name = "Island_(" + (int)island.transform.position.x + ";" + (int)island.transform.position.z + ")";
        island.layer = LayerMask.NameToLayer("World");

        // Only x and z are scaled, from 0.6 to 1.25, so the height comes from the mesh alone.
        island.transform.localScale = new Vector3(Random.Range(0.6f, 1.25f), 1, Random.Range(0.6f, 1.25f));
        return island;
    }

    private static Mesh GenerateIslandMesh()
    {
        Mesh mesh = new Mesh();
            
        // Total height 0.75 to 1.5; the top face sits at plus half and the base at minus half,
        // centred on the pivot.
        float height = Random.Range(0.75f, 1.5f);
        float lower = 4f;
        float narrow = 1.5f;
        float wide = 1.5f;
        float widedownness = 1.25f;
            
        // Top corners lie 2.5 to 5.5 from the centre on each axis, with the signs picking the
        // quadrant.
        Vector3 a = new Vector3(-ApplyNoise(lower, narrow), height * 0.5f, -ApplyNoise(lower, narrow));
        Vector3 b = new Vector3(ApplyNoise(lower, narrow), height * 0.5f, -ApplyNoise(lower, narrow));
        Vector3 c = new Vector3(ApplyNoise(lower, narrow), height * 0.5f, ApplyNoise(lower, narrow));
        Vector3 d = new Vector3(-ApplyNoise(lower, narrow), height * 0.5f, ApplyNoise(lower, narrow));

        // Each base corner is pushed a further 0.25 to 2.75 outward on both axes, so the sides
        // slope out toward the base.
        Vector3 g = new Vector3(a.x - ApplyNoise(wide, widedownness), -height * 0.5f, a.z - ApplyNoise(wide, widedownness));
        Vector3 h = new Vector3(b.x + ApplyNoise(wide, widedownness), -height * 0.5f, b.z - ApplyNoise(wide, widedownness));
        Vector3 i = new Vector3(c.x + ApplyNoise(wide, widedownness), -height * 0.5f, c.z + ApplyNoise(wide, widedownness));
        Vector3 l = new Vector3(d.x - ApplyNoise(wide, widedownness), -height * 0.5f, d.z + ApplyNoise(wide, widedownness));


        // Each face has its own four vertices, so recalculated normals stay flat per face instead
        // of being averaged across edges.
        Vector3[] vertices = 
        {
            a, b, c, d, // Top
            g, h, b, a,	// Back
            h, i, c, b,	// Right
            i, l, d, c,	// Front
            l, g, a, d	// Left
        };

        mesh.vertices = vertices;
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int j = 0; j < uvs.Length; j++)
        {
            // UVs project x and z straight down, so the texture tiles in mesh units and each side
            // reuses the projection of its footprint.
            uvs[j] = new Vector2(vertices[j].x, vertices[j].z);
        }
        mesh.uv = uvs;

        // Each face is two triangles over its own four vertices; their winding decides which side
        // faces outward.
        int[] triangles = 
        {
            2, 1, 0,		0, 3, 2,		// Top
            6, 4, 7,		6, 5, 4,		// Back
            10, 8, 11,		10, 9, 8,		// Right
            14, 13, 12,		14, 12, 15,		// Front
            18, 17, 16,		18, 16, 19,		// Left
        };

        mesh.triangles = triangles;

        mesh.Optimize();
        mesh.RecalculateNormals();

        return mesh;
    }

    private static float ApplyNoise(float value, float noise)
    {
        // Uniform in value plus or minus noise: ApplyNoise(4, 1.5) returns 2.5 to 5.5.
        return Random.Range(value - noise, value + noise);
    }
}
