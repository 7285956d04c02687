using System;
using UnityEngine;
using UnityEngine.UI;

// A tick box: its Button toggles selected, the check object shows the state.
public class CheckBox : MonoBehaviour
{
	public bool selected;
	public GameObject check;
	Action<bool> listeners;

	void Awake()
	{
		Button b = GetComponent<Button>();
		if (b != null)
			b.onClick.AddListener(() => setSelected(!selected));
		show();
	}

	public void setSelected(bool s)
	{
		bool changed = s != selected;
		selected = s;
		show();
		if (changed && listeners != null)
			listeners(s);
	}

	public void onChangeListener(Action<bool> l)
	{
		listeners += l;
	}

	void show()
	{
		if (check != null)
			check.SetActive(selected);
	}
}
