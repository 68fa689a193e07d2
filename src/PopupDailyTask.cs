/*
 * Daily-task list popup that refreshes HDailyTaskManager's state when it opens and maps the
 * manager's legal task types onto the row elements in order. It redraws on the manager's state
 * event while it is showing.
 */
using UnityEngine;

public class PopupDailyTask : HPopup
{
    public const string NAME = "PopupDailyTask";

    [SerializeField]
    private DailyTaskElement[] _elements;

    private void Start()
    {
        Singleton<HDailyTaskManager>.Instance.onStateUpdated += Instance_onStateUpdated;
    }

    private void OnDestroy()
    {
        Singleton<HDailyTaskManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
    }

    private void Instance_onStateUpdated()
    {
        if (IsShow == true)
        {
            _UpdateContent();
        }
    }

    public override void Show(object data)
    {
        MoveInScreen();
        // CheckState runs before the redraw so the rows reflect the current state.
        Singleton<HDailyTaskManager>.Instance.CheckState();
        _UpdateContent();
        // Analysis
        TrackUtil.CustomEvent("Carnival_enter", string.Empty, string.Empty, string.Empty);
    }

    private void _UpdateContent()
    {
        // Rows beyond the legal types are hidden: with six rows and four types, rows 4 and 5 are
        // deactivated. A shown row may still hide itself in DailyTaskElement.UpdateContent.
        int count = Mathf.Min(_elements.Length, Singleton<HDailyTaskManager>.Instance.legalTypes.Length);
        for (int i = 0; i < count; i++)
        {
            _elements[i].UpdateContent(Singleton<HDailyTaskManager>.Instance.legalTypes[i]);
        }

        for (int i = count; i < _elements.Length; i++)
        {
            _elements[i].gameObject.SetActive(false);
        }
    }
}
