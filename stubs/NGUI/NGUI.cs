// Stand-in for NGUI, the game's UI library: widgets hold their state (text, sprite, colour, enabled, value) and draw
// nothing; UIEventListener holds the delegates that a click, a double click or a press calls; inputs, sliders, scroll
// bars and scroll views fire their EventDelegate lists; tweens set their end value; Localization reads the table in
// Resources/Localization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>
	/// Visible here means only active in the hierarchy; NGUI's widget also counts itself hidden
	/// when its alpha is near zero or its panel clips it away.
	/// </summary>
	public bool isVisible { get { return gameObject.activeInHierarchy; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
}

// Disabling a button turns its collider off, so a disabled button takes no click.
public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public string normalSprite = string.Empty;
	public string pressedSprite = string.Empty;
	public string disabledSprite = string.Empty;
	[SerializeField] bool buttonEnabled = true;

	public bool isEnabled
	{
		get { return collider != null ? collider.enabled : buttonEnabled; }
		set
		{
			buttonEnabled = value;
			if (collider != null)
			{
				collider.enabled = value;
			}
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public void Execute()
	{
		callback();
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			d.Execute();
		}
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string inputValue = string.Empty;

	public string value
	{
		get { return inputValue; }
		set
		{
			if (inputValue == value)
			{
				return;
			}
			inputValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;
	public int numberOfSteps;
	[SerializeField] float barValue;

	// With steps, the value snaps to the nearest step, as the bar does.
	public float value
	{
		get
		{
			return numberOfSteps > 1 ? Mathf.RoundToInt(barValue * (numberOfSteps - 1)) / (float)(numberOfSteps - 1) : barValue;
		}
		set
		{
			float before = this.value;
			barValue = Mathf.Clamp01(value);
			if (before != this.value)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;

	/// <summary>
	/// Does nothing here; NGUI's scroll view moves its content back to the starting position.
	/// </summary>
	public void ResetPosition()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	public void CenterOn(Transform target)
	{
		// Only records the target; NGUI's version also springs the panel so that the target sits
		// in the centre.
		centeredObject = target.gameObject;
	}
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void AddChild(Transform child)
	{
		child.parent = transform;
	}

	public void Reposition()
	{
		// Only clears the flag; NGUI lays the children out in rows and columns here.
		repositionNow = false;
	}
}

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public void PlayForward()
	{
		transform.localScale = to;
	}

	public void PlayReverse()
	{
		transform.localScale = from;
	}
}

public class TweenColor : MonoBehaviour
{
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null)
		{
			// The duration is ignored and the colour is set at once, where NGUI fades to it over
			// that many seconds.
			widget.color = color;
		}
		return go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		// Local rotation and layer stay as copied from the prefab, whereas NGUI resets the
		// rotation and gives the child its parent's layer.
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// Does nothing here; NGUI resizes the object's box collider to fit its widgets.
	/// </summary>
	public static void UpdateWidgetCollider(GameObject go)
	{
	}
}

// The table is a CSV text asset: a header "KEY,<language>,..." and a row a key.
public static class Localization
{
	static Dictionary<string, string> table;

	public static string Get(string key)
	{
		if (table == null)
		{
			table = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
			List<List<string>> rows = asset == null ? new List<List<string>>() : ReadCsv(asset.text);
			int column = rows.Count == 0 ? 1 : Math.Max(1, rows[0].IndexOf(Application.systemLanguage.ToString()));
			foreach (List<string> row in rows.Skip(1))
			{
				if (row.Count > column)
				{
					table[row[0]] = row[column].Replace("\\n", "\n");
				}
			}
		}
		string text;
		return key != null && table.TryGetValue(key, out text) ? text : key;
	}

	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else if (c == '"')
				{
					quoted = false;
				}
				else
				{
					cell.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Clear();
			}
			else if (c == '\n')
			{
				row.Add(cell.ToString().TrimEnd('\r'));
				cell.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else
			{
				cell.Append(c);
			}
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
