// Stand-in for the Input Pickers plugin (scrolling number, text and date pickers): nothing scrolls;
// each picker holds its range or labels and the selected index that the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IPNumberPicker : MonoBehaviour
{
	public GameObject cycler;
	public int min;
	public int max;

	public int SelectedIndex { get; private set; }
	public int VirtualElementsCount { get; private set; }
	public int CurrentValue { get { return min + SelectedIndex; } }

	// The values run from min to max, max left out.
	public void UpdateVirtualElementsCount()
	{
		VirtualElementsCount = Math.Max(0, max - min);
	}

	public void ResetPicker()
	{
		UpdateVirtualElementsCount();
		SelectedIndex = Mathf.Clamp(SelectedIndex, 0, Math.Max(0, VirtualElementsCount - 1));
	}

	public void ResetPickerAtValue(int value)
	{
		SelectedIndex = value - min;
		ResetPicker();
	}
}

public class IPTextPicker : MonoBehaviour
{
	public List<string> labelsText = new List<string>();

	public int SelectedIndex { get; private set; }

	public void ResetPicker()
	{
		SelectedIndex = Mathf.Clamp(SelectedIndex, 0, Math.Max(0, labelsText.Count - 1));
	}

	public void ResetPickerAtContentIndex(int index)
	{
		SelectedIndex = index;
		ResetPicker();
	}

	public void ResetPickerAtText(string text)
	{
		int index = labelsText.IndexOf(text);
		if (index >= 0)
			ResetPickerAtContentIndex(index);
	}
}

public static class IPDatePicker
{
	public class Date
	{
		DateTime m_date;

		public Date(int day, int month, int year)
		{
			m_date = new DateTime(year, month, day);
		}

		public DateTime GetDateTime()
		{
			return m_date;
		}
	}
}
