/*
 * Turns three picker wheels into one DateTime and shows it as a culture short date in an input
 * field. The year and month wheels hold text labels, which are mapped back to numbers from their
 * selected index. The day wheel holds numbers whose range follows the chosen month and year. Awake
 * must run before Start, because Start fetches the culture from the current language and builds
 * every wheel from the year Awake set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using TELVOVIO;
using TELVOVIO.engine;

namespace TELVOVIO.Engine
{
public class DatePickerWrapper : BaseMonoBehaviour
{

	public UIInput m_dateLabel;

	public IPNumberPicker m_dayPicker;
	public IPTextPicker m_monthPicker;
    public IPTextPicker m_yearPicker;


	private SpringPanel m_daySpringPanel;

	private int m_currentYear;
	private DateTime m_currentTime;
	public DateTime CurrentTime
	{
		get
		{
			return m_currentTime;
		}
	}

	private CultureInfo m_currentCultureInfo;

	/// <summary>
	/// The year wheel holds minYearOffset + 1 labels, which is 101 with the default.
	/// </summary>
	private int minYearOffset = 100;

	private void Awake()
	{
		m_currentTime = DateTime.UtcNow;
		// The newest selectable year is the previous UTC year: for UTC year Y, the wheel runs from
		// Y-101 to Y-1.
		m_currentYear = DateTime.UtcNow.Year-1;
	}

	private void Start()
	{
		m_currentCultureInfo = CultureInfoWrapper.GetCurrentCulture((SystemLanguage)Enum.Parse(typeof(SystemLanguage),Singleton<LocalizationManager>.Instance.Language));
		ResetDatepicker();
	}


	/// Event On tick on numberpicker day
	public void UpdateDay()
	{
		UpdateDateLabel();
	}

	public void UpdateMonthOrYear()
	{
		if(!m_daySpringPanel)
			m_daySpringPanel =  m_dayPicker.cycler.GetComponent<SpringPanel>();
		
		if(m_daySpringPanel)
			m_daySpringPanel.enabled = false;
		
		// Max is one past the last day, for example 31 for a 30-day month. Year index 0 is the
		// oldest year, and month index 0 is the first month.
		m_dayPicker.max = DateTime.DaysInMonth(m_currentYear - minYearOffset + m_yearPicker.SelectedIndex, (m_monthPicker.SelectedIndex + 1)) + 1;
		m_dayPicker.UpdateVirtualElementsCount();
		// If the old day no longer fits, such as the 31st after moving to a 30-day month, the
		// wheel jumps to the new last day, max - 1.
		if(m_dayPicker.VirtualElementsCount <= m_dayPicker.SelectedIndex)
		{
			m_dayPicker.ResetPickerAtValue(m_dayPicker.max - 1);
		}
		else
			m_dayPicker.ResetPicker();
		
		UpdateDateLabel();
	}
	

	// Recalcul la date choisi dans les picker
	public void UpdateDateLabel()
	{
		SetDate( m_dayPicker.CurrentValue ,(m_monthPicker.SelectedIndex + 1), m_currentYear - minYearOffset + m_yearPicker.SelectedIndex);
	}

	public void SetDate(int pDay,int pMonth,int pYear)
	{
		m_currentTime = new IPDatePicker.Date(pDay,pMonth, pYear).GetDateTime();
		if(m_dateLabel)
		{
			m_dateLabel.value = m_currentTime.ToString(@"d", m_currentCultureInfo);
		}
	}

	public void ResetDatepicker()
	{
		//Date Type Time
		List<string> years = new List<string>();
		for(int i=m_currentYear - minYearOffset; i <= m_currentYear; i++)
        {
            years.Add(i.ToString());
		}
		m_yearPicker.labelsText = years;
		m_yearPicker.ResetPicker();
		// The wheel opens ten years before the newest selectable year.
		m_yearPicker.ResetPickerAtText((m_currentYear - 10).ToString());
		
		//Month Type Time
		List<string> months = new List<string>();
		
		for(int i=1; i < 13; i++)
		{
			months.Add(m_currentCultureInfo.DateTimeFormat.GetMonthName(i).ToUpper());
		}
		m_monthPicker.labelsText = months;
		m_monthPicker.ResetPicker();
		m_monthPicker.ResetPickerAtContentIndex(0);
		
		
		m_dayPicker.min = 1;
		m_dayPicker.max = System.DateTime.DaysInMonth(m_currentYear - minYearOffset + m_yearPicker.SelectedIndex, (m_monthPicker.SelectedIndex + 1)) + 1;
		m_dayPicker.ResetPicker();
		m_dayPicker.ResetPickerAtValue(1);
	}

    public void Show()
    {
        gameObject.SetActive(true);
        UpdateDateLabel();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

}
