/*
 * Drives a three-slice pie chart whose slice values the user changes by dragging handles, and
 * exposes the result as Answer. Load must run first: it sets the static self, creates the empty
 * pieData list, adds the PieChartMesh component and hooks the tap gesture. setPieChart then
 * appends three entries and keeps pd1, pd2 and pd3 as references to those same objects, so editing
 * them edits the list that drawData and Draw render. Each pan event on a handle becomes one
 * clockwise or counterclockwise step that moves one unit between two slices. After every step the
 * values are clamped, the labels are rebuilt and the chart is redrawn.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Events;
using SimpleJSON;

public class PieChartMeshController : MonoBehaviour {
	
	public PieChartMesh mPieChart;
	
	/// <summary>
	/// Given to the first, second and third slice in setPieChart, in that order.
	/// </summary>
	public Material matBlue;
	public Material matGreen;
	public Material matBrown;

	/// <summary>
	/// Hex colour codes that updateDataLabels wraps in square brackets as NGUI colour markup, in
	/// the same order as the materials.
	/// </summary>
	public string blueHex;
	public string greenHex;		
	public string brownHex;
	/// <summary>
	/// When false, onChartTap ignores taps. It is set through SetListenToInput.
	/// </summary>
	public bool listenToInput = true;
	/// <summary>
	/// Order matters: updateDataLabels reads indices 0, 1 and 2, which match pd1, pd2 and pd3.
	/// </summary>
	public List<PieChartData> pieData;
	
	public UILabel label1,label2,label3;

	/// <summary>
	/// Used as the drawn radius, and the box collider gets edges of twice this value.
	/// </summary>
	public float CHART_RADIUS;
	private PieChartData pd1,pd2,pd3;
	
	private float pd1_now;
	private float pd2_now;
	private float pd3_now;
	
	private float startTime;
	private float duration;
	private bool isAnimating;
	
    /// <summary>
    /// Lower bound for each slice. With three slices, clampValues gives an upper bound of 100 - 2*5
    /// = 90.
    /// </summary>
    public float minClamp = 5;

    /// <summary>
    /// Holds the same list object as pieData, not a copy, so later edits to pieData show through
    /// it.
    /// </summary>
    public List<PieChartData> Answer { get; private set; }

    /// <summary>
    /// Set by Load. The static Update reads it, so Load must run before Update.
    /// </summary>
    public static PieChartMeshController self;

    public void Load()
    {
        self = this;
        pieData = new List<PieChartData>();
		mPieChart = gameObject.AddComponent("PieChartMesh") as PieChartMesh;
        // Taps on this object are routed to onChartTap.
        this.GetComponent<TapGesture>().StateChanged += onChartTap;
    }

    public void setPieChart(Question q, List<float> values){
		
		JSONArray labels = q.Labels;
		
		// Entries are appended, so resetChart must clear the list before the next question, or
		// indices 0 to 2 keep pointing at the old slices.
		pd1 = addChartData((string)labels[0], values[0], matBlue);
		pd2 = addChartData((string)labels[1], values[1], matGreen);
		pd3 = addChartData((string)labels[2], values[2], matBrown);

		pd1_now = pd1.Value;
		pd2_now = pd2.Value;
		pd3_now = pd3.Value;
		
		// Setting isAnimating makes the static Update redraw on every call while it stays true.
		startTime = Time.time;
		isAnimating = true;
		
		drawData();
	}
	
	public static void Update(){
		if(self.isAnimating)
		{
			self.drawData();
		}
	}
	
	public void AnimateValues()
	{
	}
	
	public void drawData()
	{
		if(mPieChart!=null)
		{
			float newRadius = CHART_RADIUS;
			
			// Init rebuilds the mesh from the whole of pieData on every call.
			mPieChart.Init(pieData,newRadius);
			GetComponent<BoxCollider>().size = new Vector3(newRadius*2,newRadius*2,newRadius*2);
			
            Answer = pieData;
		}
		
		mPieChart.Draw();
		updateDataLabels();
	}
	
	public PieChartData addChartData(string name, float value, Material mat)
    {
		PieChartData newdata = new PieChartData(value,name, mat);
		pieData.Add(newdata);
        return newdata;
	}

    void clampValues()
    {
        for (int i = 0; i < pieData.Count; i++)
        {
            // Each value is clamped on its own, and the others are not adjusted. Example: with
            // three slices, 95 becomes 90 and 2 becomes 5.
            pieData[i].Value = Mathf.Clamp(pieData[i].Value, minClamp, 100f - (pieData.Count - 1) * minClamp);
        }
    }

	private void updateDataLabels(){
				
		// The text has the form [hex]name[-]. At least three entries are needed, or the index
		// access throws.
		label1.text = "["+blueHex+"]" + pieData[0].Name +"[-]";
		label2.text = "["+greenHex+"]" + pieData[1].Name +"[-]";
		label3.text = "["+brownHex+"]" + pieData[2].Name +"[-]";
	}
	
	public void resetChart(){
		// This clears the list, but pd1 to pd3 keep the old objects until the next setPieChart.
		pieData.Clear();
		mPieChart.reset();
	}
	
	public void hide(){
		gameObject.SetActive(false);
	}
	
	public void show(){
		gameObject.SetActive(true);

	}

    void onClockwise(UISprite handle)
    {
        Debug.Log("clockwise!");
        
        // Handles are matched by reference against the chart's sprites.
        if(handle == mPieChart.handle1) { 
            // Example: with pd1=30 and pd2=40, 30 > 5 and 30 <= 55, so pd1 becomes 29 and pd3
            // becomes 31. The total is unchanged because one unit moves between the two slices.
            if(pd1.Value > minClamp && pd1.Value <= 100f - pd2.Value - minClamp) { //Max value: there should always be atleast 5 on the others
			    pd1.Value--; //update mesh data
			    pd3.Value++;
                mPieChart.startAngle++; //update chart source to sync chart puzzles with mesh data
            }
		    // Wraps the angle, so 360 becomes 0.
		    if(mPieChart.startAngle >= 360){
                mPieChart.startAngle = 0;
			}
        }
		else if(handle == mPieChart.handle2){ 
			// Moves one unit from pd2 to pd1.
			if(pd1.Value >= minClamp && pd1.Value < 100f-pd3.Value-minClamp){ //Max value: there should always be atleast 5 on the others
				pd1.Value++;
				pd2.Value--;
			}
		}
		else if(handle == mPieChart.handle3){
			if(pd2.Value >= minClamp && pd2.Value < 100f-pd1.Value-minClamp){ //Max value: there should always be atleast 5 on the others
				pd2.Value++;
				pd3.Value--;
			}
		}

        // This runs after every branch, even when no step was taken.
        clampValues();
        updateDataLabels();
		mPieChart.Draw(pieData);

        Answer = pieData;
	}
	
	void onCounterClockwise(UISprite handle){
		Debug.Log("counterclockwise!");
        	
        if (handle == mPieChart.handle1){
            if(pd1.Value >= minClamp && pd1.Value < 100f-pd2.Value-minClamp){ //Max value: there should always be atleast 5 on the others
			    pd1.Value++; //update mesh data
			    pd3.Value--;
			    mPieChart.startAngle--; //update chart source to sync chart labels with mesh data
		    }
            else
            {
                // When the step is refused, pd1 is pulled into the range from 5 up to what the
                // other two leave. Example: pd2=40 and pd3=20 cap it at 40.
                pd1.Value = Mathf.Clamp(pd1.Value, 5 , 100f - pd3.Value - pd2.Value);
            }
        		
		    if(mPieChart.startAngle < 0){
                // Example: -1 becomes 359.
                mPieChart.startAngle = 360 + mPieChart.startAngle;
			}
		}
		else if(handle == mPieChart.handle2){ 
			// With three slices the limit is 100 - (3-1)*5 = 90.
			if(pd1.Value > minClamp && pd1.Value <= 100f-(pieData.Count - 1) * minClamp){
				pd1.Value--;
				pd2.Value++;
			}
		}
		else if(handle == mPieChart.handle3){
			if(pd2.Value > minClamp && pd2.Value <= 100f-(pieData.Count-1) * minClamp){
				pd2.Value--;
				pd3.Value++;
			}
		}

        clampValues();
        updateDataLabels();
        mPieChart.Draw(pieData);
		
        Answer = pieData; //assign pieData to answer
	}

    public void SetListenToInput(bool active)
    {
        listenToInput = active;
    }

    void onChartTap(object sender, GestureStateChangeEventArgs e)
    {
        if (!listenToInput) return;
        // Only a finished tap passes this chart to the question controller.
        if (e.State == Gesture.GestureState.Ended)
        {
            MainController.Instance.questionView.chartQuestionController.onChartTapped(this);
        }
    }

    void onHandlePan(object sender, GestureStateChangeEventArgs e)
    {
		// Only the Changed state is handled, so pan start and end do nothing.
		if(e.State == Gesture.GestureState.Changed){
			PanGesture panGesture = (PanGesture)sender;
			// A pan with no movement returns before logging or stepping.
			if(panGesture.LocalDeltaPosition.x == 0 && panGesture.LocalDeltaPosition.y == 0 && panGesture.LocalDeltaPosition.z == 0) return;
			
			Debug.Log(panGesture.LocalDeltaPosition.x+", "+panGesture.LocalDeltaPosition.y+", "+panGesture.LocalDeltaPosition.z);
			GameObject go = panGesture.gameObject;
            UISprite sp = go.GetComponent<UISprite>();			
			// The sign of the offset picks the quadrant branch, and the sign of the delta picks
			// the direction.
			Vector2 offset = mPieChart.getOffset(sp);
			
			//if left quadrant
			if(offset.x>0 && offset.y != 0){ 
				//upper left quadrant
				if(offset.y > 0){
					// Example: a positive offset in x and y with delta (-1, +1) steps
					// counterclockwise. In the else branch both ifs can fire: delta (-1, -1) calls
					// onCounterClockwise and then onClockwise.
					if(panGesture.LocalDeltaPosition.x<0 && panGesture.LocalDeltaPosition.y>0) onCounterClockwise(sp);
					else if(panGesture.LocalDeltaPosition.x>0 && panGesture.LocalDeltaPosition.y<0) onClockwise(sp);
					else {
						if(panGesture.LocalDeltaPosition.x<0 || panGesture.LocalDeltaPosition.y>0) onCounterClockwise(sp);
						if(panGesture.LocalDeltaPosition.x>0 || panGesture.LocalDeltaPosition.y<0) onClockwise(sp);
					}
				}
				//bottom left quadrant
				else if(offset.y < 0){
					if(panGesture.LocalDeltaPosition.x<0 && panGesture.LocalDeltaPosition.y<0) onClockwise(sp);
					else if(panGesture.LocalDeltaPosition.x>0 && panGesture.LocalDeltaPosition.y>0) onCounterClockwise(sp);
					else {
						if(panGesture.LocalDeltaPosition.x<0 || panGesture.LocalDeltaPosition.y<0) onClockwise(sp);
						if(panGesture.LocalDeltaPosition.x>0 || panGesture.LocalDeltaPosition.y>0) onCounterClockwise(sp);
					}
				}
			} 
			
			//if right quadrant
			else if(offset.x<0 && offset.y != 0){ 
				//upper right quadrant
				if(offset.y > 0){
					if(panGesture.LocalDeltaPosition.x<0 && panGesture.LocalDeltaPosition.y<0) onCounterClockwise(sp);
					else if(panGesture.LocalDeltaPosition.x>0 && panGesture.LocalDeltaPosition.y>0) onClockwise(sp);
					else {
						if(panGesture.LocalDeltaPosition.x>0 || panGesture.LocalDeltaPosition.y>0) onClockwise(sp);
						if(panGesture.LocalDeltaPosition.x<0 || panGesture.LocalDeltaPosition.y<0) onCounterClockwise(sp);
					}
				}
				//bottom right quadrant
				else if(offset.y < 0){
					if(panGesture.LocalDeltaPosition.x<0 && panGesture.LocalDeltaPosition.y>0) onClockwise(sp);
					else if(panGesture.LocalDeltaPosition.x>0 && panGesture.LocalDeltaPosition.y<0) onCounterClockwise(sp);
					else {
						if(panGesture.LocalDeltaPosition.x<0 || panGesture.LocalDeltaPosition.y>0) onClockwise(sp);
						if(panGesture.LocalDeltaPosition.x>0 || panGesture.LocalDeltaPosition.y<0) onCounterClockwise(sp);
					}
				}
			}
			
			//when the handle lies exactly on an axis
			else if(offset.x == 0 && offset.y == mPieChart.pieRadius){
				if(panGesture.LocalDeltaPosition.x>0)onClockwise(sp);
				else if(panGesture.LocalDeltaPosition.x<0)onCounterClockwise(sp);
			}
			
			else if(offset.x == mPieChart.pieRadius && offset.y == 0){
				if(panGesture.LocalDeltaPosition.y>0)onCounterClockwise(sp);
				else if(panGesture.LocalDeltaPosition.y<0)onClockwise(sp);
			}
			
			else if(offset.x == 0 && offset.y == -mPieChart.pieRadius){
				if(panGesture.LocalDeltaPosition.x>0)onCounterClockwise(sp);
				else if(panGesture.LocalDeltaPosition.x<0)onClockwise(sp);
			}
			
			else if(offset.x ==-mPieChart.pieRadius && offset.y == 0){
				if(panGesture.LocalDeltaPosition.y>0)onClockwise(sp);
				else if(panGesture.LocalDeltaPosition.y<0)onCounterClockwise(sp);
			}
		}
	}
}
