/*
 * Builds the map scene from geographic data. addCountry projects each coordinate ring through
 * GeoPoint into world XZ, triangulates it with Triangulator into a mesh object and attaches a
 * Country to it, while addCity places city objects. initialize must run first, because it creates
 * the collections and sets the shared GEO_CENTER that every coordinate conversion measures from.
 * Once all countries are added, linkdNeighboursAndSort orders each country's parts by area and
 * links neighbours. Other code reaches the map through the lazily resolved singleton Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Map : MonoBehaviour 
{
    public Material defaultMaterial;
    public Material lineMaterial;
    public Material fontMaterial;

    public Font font;

    public GameObject bgSpace;

    /// <summary>
    /// Vertical layers stack 0.1 apart: background at -0.1, the map at 0, the SAT level at 0.1 and
    /// the EVENT level at 0.2.
    /// </summary>
    public static readonly float Y_ORIGIN = 0.0f;
    public static readonly float Y_BG_SPACE = Y_ORIGIN - 0.1f;

    /// <summary>
    /// Converts GeoPoint X/Y differences into world units; worldToGeoPoint divides by the same
    /// value.
    /// </summary>
    public static readonly float SCALE_FACTOR = 9.7f;
    public static readonly float Y_ORIGIN_SAT = Y_ORIGIN + 0.1f;
    public static readonly Vector3 VEC_ORIGIN_SAT = new Vector3(0.0f, Y_ORIGIN_SAT, 0.0f);

    public static readonly float Y_ORIGIN_EVENT = Y_ORIGIN_SAT + 0.1f;    
    public static readonly Vector3 VEC_ORIGIN_EVENT = new Vector3(0.0f, Y_ORIGIN_EVENT, 0.0f);

    /// <summary>
    /// Static, so it is shared by every Map. Both conversion methods read it and throw
    /// NullReferenceException until initialize or reset has set it.
    /// </summary>
    public static GeoPoint GEO_CENTER;
    public float Geo_Center_Offset;

    //Collections of properties
    Dictionary<string, List<Country>> countries;
    public Dictionary<string, City> cities;
    public List<string> citiesNames;
    /// <summary>
    /// Holds the TextMesh on each city's first child, in the order the cities were added.
    /// </summary>
    public List<TextMesh> cityNamesMeshes;

    List<string> nameInfectedCountries;

    Country selectedCountry;

    public GameObject cityPrefab;

    /// <summary>
    /// Period that worldToGeoPoint uses to wrap x positions; initialize resets it to 0.
    /// </summary>
    public int worldWidth;

    bool initialized;
    public bool Initialized
    {
        get { return initialized; }
    }

    /// <summary>
    /// Must run before addCity or addCountry, which write into the collections created here.
    /// Calling it again drops the recorded countries and cities without destroying their objects.
    /// </summary>
    public void initialize(GeoPoint geoCenter)
    {
        GEO_CENTER = geoCenter;

        Geo_Center_Offset = 0.0f;

        countries = new Dictionary<string, List<Country>>();
        cities = new Dictionary<string, City>();

        citiesNames = new List<string>();
        cityNamesMeshes = new List<TextMesh>();

        initialized = true;

        worldWidth = 0;
    }


    /// <summary>
    /// Replaces the shared centre before relocating, so later conversions measure from the new
    /// point.
    /// </summary>
    public void reset(GeoPoint geoCenter)
    {

        GEO_CENTER = geoCenter;

        relocate(geoCenter);
    }

    public void relocate(Vector3 worldPos)
    {
        GeoPoint geoPoint = worldToGeoPoint(worldPos);
        relocate(geoPoint);
    }

    public void relocate(GeoPoint geoPoint)
    {
    }

    /// <summary>
    /// x grows with GeoPoint.Y and z falls as GeoPoint.X grows, both relative to GEO_CENTER and
    /// scaled by 9.7. For example, with GEO_CENTER.Y = 0 and a point Y of 10, x = 97. The height is
    /// always Y_ORIGIN.
    /// </summary>
    public Vector3 geoPointToWorldCoordinates(GeoPoint geoPoint)
    {

        Vector3 pos = new Vector3(-(GEO_CENTER.Y - geoPoint.Y) * SCALE_FACTOR, Y_ORIGIN, (GEO_CENTER.X - geoPoint.X) * SCALE_FACTOR);

        return pos;
    }

    /// <summary>
    /// Drops the height and keeps (x, z) as the 2D vertex that createPolygon later lifts back to
    /// (x, Y_ORIGIN, z).
    /// </summary>
    public Vector2 geoPointToVertice2D(GeoPoint geoPoint)
    {
        var v3 = geoPointToWorldCoordinates(geoPoint);
        var v2 = new Vector2(v3.x, v3.z);
        
        return v2;
    }

    /// <summary>
    /// Undoes the scaling of geoPointToWorldCoordinates and passes the results to the GeoPoint
    /// constructor as longitude and latitude.
    /// </summary>
    public GeoPoint worldToGeoPoint(Vector3 worldPos)
    {
        float longitude;
        // Positions at or beyond half of worldWidth are first shifted by whole multiples of
        // worldWidth toward the centre. With worldWidth 100, x = 120 gives multiplier 1 +
        // floor(120/150) = 1 and becomes 20, while x = 160 gives multiplier 2 and becomes -40.
        if (Mathf.Abs(worldPos.x) >= worldWidth / 2f)
        //check if "world" position is outside map (equirectangularMap has small empty "fake" world), "reset" world position
        {
            int sign = (worldPos.x > 0) ? 1 : -1;
            int multiplier = 1 + Mathf.FloorToInt(Mathf.Abs(worldPos.x) / (worldWidth * 1.5f));

            float newWorldPosX = worldPos.x - (sign * worldWidth * multiplier);

            longitude = newWorldPosX / SCALE_FACTOR + GEO_CENTER.Y;
        }
        else
        {
            longitude = worldPos.x / SCALE_FACTOR + GEO_CENTER.Y;
        }

        float latitude = -worldPos.z / SCALE_FACTOR + GEO_CENTER.X;
        // After this second negation, latitude equals z / 9.7 - GEO_CENTER.X.
        latitude = -latitude;

        return new GeoPoint(latitude, longitude);
    }

    public void centerMap(Vector3 pos)
    {
    }

    /// <summary>
    /// Reuses a scene object already named cityName when one exists and only re-initialises its
    /// City. Otherwise it instantiates cityPrefab and also sets the city's position. In both cases
    /// the city is registered under its name.
    /// </summary>
    public GameObject addCity(string cityName, GeoPoint p)
    {
        GameObject cityObj = GameObject.Find(cityName);
        City city;

        if (cityObj == null)
        {            
            cityObj = Instantiate(this.cityPrefab) as GameObject;

            city = cityObj.GetComponent<City>();

            city.init(cityName, p);
            city.setPosition(p);
        }
        else
        {
            city = cityObj.GetComponent<City>();
            // An existing object without a City component is still registered, with a null City.
            if (city != null)
            {
                city.init(cityName, p);
            }
        }

        // Dictionary.Add throws ArgumentException if this name was already added since initialize.
        cities.Add(cityName, city);
        citiesNames.Add(cityName);

        // The catch also absorbs a null city or an object without children, logging instead of
        // failing the whole call.
        try
        {
            cityNamesMeshes.Add(city.transform.GetChild(0).GetComponent<TextMesh>());
        }
        catch 
        {
            Debug.Log("city mesh not added for city " + cityName);
        }

        return cityObj;
    }

    /// <summary>
    /// Each coordinate entry is read as [longitude, latitude]. Several polygons with the same name
    /// collect in one list, one entry per part of that country.
    /// </summary>
    public void addCountry(SimpleJSON.JSONNode coordinates, SimpleJSON.JSONNode neighbours, string name, int population)
    {
        // The last coordinate pair is skipped, so a ring whose final pair repeats the first yields
        // each corner once.
        Vector2[] vertices2D = new Vector2[coordinates.Count - 1];

        for (int i = 0; i < vertices2D.Length; i++)
        {
            float longitude = coordinates[i][0].AsFloat;
            float latitude = coordinates[i][1].AsFloat;

            GeoPoint p = new GeoPoint(latitude, longitude);
                        
            vertices2D[i] = geoPointToVertice2D(p); 
        }

        string[] neighbourz = new string[neighbours.Count];
        for (int i = 0; i < neighbourz.Length; i++)
        {
            neighbourz[i] = (string)neighbours[i];
        }

        // Two polygons are recognised by exact float equality of their first coordinate pair, and
        // for those the triangle indices are reversed.
        GameObject go = createPolygon(vertices2D, name, 
            (coordinates[0][0].AsFloat == -155.0678f && coordinates[0][1].AsFloat == 71.14777f) || 
            (coordinates[0][0].AsFloat == -116.198586f && coordinates[0][1].AsFloat == 77.64529f));

        go.transform.parent = this.transform;
        // The material comes from the singleton Instance, which need not be this object.
        go.renderer.material = Instance.defaultMaterial;

        go.layer = LayerMask.NameToLayer("World");

        // Country is added only after createPolygon has assigned the mesh, because its initialize
        // reads the MeshFilter's vertices.
        Country country = go.AddComponent<Country>();
        country.initialize(name, population, neighbourz);

        if (!countries.ContainsKey(name))
            countries.Add(name, new List<Country>());

        countries[name].Add(country);


    }

    /// <summary>
    /// Call this once all countries are added. Each country's parts are sorted by area and then
    /// reversed, so index 0 holds the largest part, which the two fixed links at the end rely on.
    /// </summary>
    public void linkdNeighboursAndSort()
    {
        List<Country> allCountryParts = new List<Country>();

        foreach (string key in countries.Keys)
        {
            List<Country> currentCountryParts = countries[key];
            currentCountryParts.Sort();
            currentCountryParts.Reverse();
            
            allCountryParts.AddRange(currentCountryParts);
        }

        // Checks every ordered pair of parts. A link is added when the other part's object name,
        // set from the country name in createPolygon, is in this part's neighbour list and the two
        // meshes share a vertex under Unity's tolerant Vector3 equality. The linked flag stops the
        // inner loops at the first match, so each ordered pair links at most once. A reverse link
        // appears only if the other part also lists this name.
        foreach (Country country in allCountryParts)
        {
            foreach (Country otherCountry in allCountryParts)
            {
                bool linked = false;

                foreach (string neighbourStr in country.NeighboursStr)
                {
                    if (country != otherCountry && otherCountry.name == neighbourStr)
                    {
                        foreach (Vector3 v in country.MeshFilter.mesh.vertices)
                        {
                            foreach (Vector3 vv in otherCountry.MeshFilter.mesh.vertices)
                            {
                                if (v == vv)
                                {
                                    country.addNeighbour(otherCountry);
                                    linked = true;
                                    break;
                                }
                            }

                            if (linked)
                                break;
                        }
                    }

                    if (linked)
                        break;
                }
            }
        }
        // Adds one-way links between the largest parts of these four countries. Each key must
        // exist, or the dictionary indexer throws KeyNotFoundException.
        countries["Denmark"][0].addNeighbour(countries["Canada"][0]);
        countries["United States of America"][0].addNeighbour(countries["Mexico"][0]);
    }


    /// <summary>
    /// Builds a flat mesh object at height Y_ORIGIN with triangles from Triangulator and UVs equal
    /// to world x and z, so one UV unit spans one world unit.
    /// </summary>
    public GameObject createPolygon(Vector2[] vertices2D, string name, bool bugged)
    {
        //    instantiate triangular mesh
        Triangulator tr = new Triangulator(vertices2D);
        int[] indicesList = tr.Triangulate();
        
        // Reversing the whole index array reverses each triangle's vertex order, which flips the
        // side every triangle faces.
        if (bugged)
        {
            Array.Reverse(indicesList);
        }

        //convert 2d set of vertices into 3d vectors to assign to polygonMesh
        Vector3[] vertices3D = new Vector3[vertices2D.Length];
        float minX = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;
        float minZ = float.PositiveInfinity;
        float maxZ = float.NegativeInfinity;

        for (int i = 0; i < vertices3D.Length; i++)
        {
            vertices3D[i] = new Vector3(vertices2D[i].x, Y_ORIGIN, vertices2D[i].y);
            
            if (vertices3D[i].x < minX)
                minX = vertices3D[i].x;
            if (vertices3D[i].x > maxX)
                maxX = vertices3D[i].x;
            if (vertices3D[i].z < minZ)
                minZ = vertices3D[i].z;
            if (vertices3D[i].z > maxZ)
                maxZ = vertices3D[i].z;
        }

        Vector2[] uv = new Vector2[vertices3D.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(vertices3D[i].x, vertices3D[i].z);
        }

        Mesh polygonMesh = new Mesh();
        polygonMesh.name = "Polygon";
        
        polygonMesh.vertices = vertices3D;
        polygonMesh.triangles = indicesList;
        polygonMesh.uv = uv;

        // Normals and bounds depend on the triangles, so they are recomputed after the triangles
        // are assigned.
        polygonMesh.RecalculateNormals();
        polygonMesh.RecalculateBounds();

        GameObject go = new GameObject(name);
        go.AddComponent(typeof(MeshRenderer));
        MeshFilter mf = (MeshFilter)go.AddComponent(typeof(MeshFilter));
        mf.mesh = polygonMesh;
        go.AddComponent(typeof(MeshCollider));
        
        return go;
    }

    /// <summary>
    /// Returns the share of all country vertices whose colour equals Color.red; for example, 30 red
    /// out of 120 gives 0.25. Meshes without colours add nothing, and if no vertex is counted the
    /// float division yields NaN.
    /// </summary>
    public float getRatioInterceptionVertices()
    {
        int allVertices = 0;
        int touchedVertices = 0;

        foreach (List<Country> countryParts in countries.Values)
        {
            foreach (Country country in countryParts)
            {
                MeshFilter mF = country.MeshFilter;

                Color[] colors = mF.mesh.colors;

                for (int i = 0; i < colors.Length; i++)
                {
                    if (colors[i] == Color.red)
                    {
                        touchedVertices++;
                    }
                    allVertices++;
                }
            }
        }

        return (float)touchedVertices / (float)allVertices;
    }

    public void resetVerticesColor()
    {
        foreach (List<Country> countryParts in countries.Values)
        {
            foreach (Country country in countryParts)
            {
                MeshFilter mF = country.MeshFilter;

                Color[] colors = mF.mesh.colors;

                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = Color.white;
                }
                
                // mesh.colors returns a copy, so the modified array must be assigned back to take
                // effect.
                mF.mesh.colors = colors;
            }
        }
    }

    private static Map instance;
    public static Map Instance
    {
        get
        {
            // Unity's bool conversion also treats a destroyed Map as missing, which triggers a new
            // lookup. Without a Map in the scene, a MapContainer object is created to hold one,
            // and that new Map has no prefab or materials assigned.
            if (!instance)
            {                            
                instance = FindObjectOfType(typeof(Map)) as Map;

                if (!instance)
                {      
                    GameObject container = new GameObject();
                    container.name = "MapContainer";
                    instance = container.AddComponent(typeof(Map)) as Map;
                }
            }
            return instance;
        }
    }

}
