/*
 * Plain holder for one pie chart slice: its value, name and material.
 */
using UnityEngine;

public class PieChartData {

	public PieChartData(float v, string n, Material m){
		Value = v;
		Name = n;
		Mat = m;
	}

	public float Value { 
		get; 
		set;
	}
	public string Name { 
		get; 
		set;
	}
	public Material Mat { 
		get; 
		set;
	}
}
