/*
 * Per-polygon component that Map adds to each country mesh object. initialize stores the name,
 * population and neighbour names, measures the mesh area in the XZ plane and builds an outline of
 * line objects along the mesh vertices, which starts hidden. select and deselect toggle that
 * outline, and addNeighbour fills the neighbour list. CompareTo orders parts by area, so sorting a
 * country's parts puts them in area order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TouchScript.Gestures;

public class Country : MonoBehaviour, IComparable<Country>
{
    /// <summary>
    /// Hides the inherited Object.name inside this class, so assigning it leaves the GameObject's
    /// name unchanged.
    /// </summary>
    string name;
    int population;
    
    MeshFilter meshFilter;
    private int currentDemocracyStep;

    string[] neighboursStr;
    List<Country> neighbours;

    List<LineRenderer> border;

    public MeshFilter MeshFilter
    {
        get
        {
            return this.meshFilter;
        }
    }

    public string[] NeighboursStr
    {
        get
        {
            return neighboursStr;
        }
    }

    public List<Country> Neighbours
    {
        get
        {
            return neighbours;
        }
    }

    public bool HasSpread { get; set; }

    float AreaSize { get; set; }

    public bool TakenOver { get; set; }

    /// <summary>
    /// Requires a MeshFilter on the same object with its mesh already assigned, since both the area
    /// and the outline are read from its vertices.
    /// </summary>
    public void initialize(string name, int population, string[] neighboursStr)
    {
        this.name = name;
        this.population = population;
        
        neighbours = new List<Country>();

        meshFilter = GetComponent<MeshFilter>();

        this.neighboursStr = neighboursStr;
        
        AreaSize = WGUtils.CalculatePolygonAreaXZ(meshFilter.mesh.vertices);

        border = new List<LineRenderer>();

        Vector3[] vertices = meshFilter.mesh.vertices;
        // One line per edge, with the modulo closing the loop: for 4 vertices the last line runs
        // from vertex 3 back to vertex 0. Each line is lifted 0.1 in y above the mesh and parented
        // to this object.
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 start = vertices[i] + new Vector3(0.0f, 0.1f, 0.0f);
            Vector3 end = vertices[(i + 1) % vertices.Length] + new Vector3(0.0f, 0.1f, 0.0f);
            
            LineRenderer lr = Utils.createLine(start, end, 1);
            lr.transform.parent = this.transform;
            
            border.Add(lr);
        }

        deselect();
    }

    public void addNeighbour(Country neighbour)
    {
        // No duplicate check is made, so the same neighbour can appear more than once.
        neighbours.Add(neighbour);
    }

    public void select()
    {
        for (int i = 0; i < border.Count; i++)
        {
            border[i].renderer.enabled = true;
        }
    }

    public void deselect()
    {
        for (int i = 0; i < border.Count; i++)
        {
            border[i].renderer.enabled = false;
        }
    }

    /// <summary>
    /// Orders by AreaSize ascending, and a null other sorts before any country.
    /// </summary>
    public int CompareTo(Country other)
    {
        if (other == null)
        {
            return 1;
        }

        return AreaSize.CompareTo(other.AreaSize);
    }

    void OnClick()
    {
    }
}
