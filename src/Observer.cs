/*
 * Tracks achievements with an observer pattern. SubjectAchievement holds six counters. Each
 * Observer subclass reads one counter, marks the reward tiers it has reached in saved state
 * through CheckFinish, and refreshes its row in PopupAchievement. Notify finds an observer by its
 * position in the attach list, so the attach order decides which observer an index reaches.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public abstract class Subject
{
	private IList<Observer> observers;

	protected Subject()
	{
		observers = new List<Observer>();
	}

	public void Attach(Observer achievementObserver)
	{
		observers.Add(achievementObserver);
	}

	public void Detach(Observer achievementObserver)
	{
		observers.Remove(achievementObserver);
	}

	public void DetachAll()
	{
		observers.Clear();
	}

	public void Notify(int index)
	{
		// An index outside the attached list throws from the list indexer.
		observers[index].Update();
	}
}
public class SubjectAchievement : Subject
{
	public int TapBox;

	/// <summary>
	/// The level counters start at 1; the event counters start at 0.
	/// </summary>
	public int ReachLevel = 1;

	public int BuyCatsTimes;

	public int OpenBoxes;

	public int FuseTimes;

	public int ReachCatLevel = 1;
}
public abstract class Observer
{
	protected SubjectAchievement SubjectAchievement;

	protected PopupAchievement PopupAchievement;

	public abstract void Update();

	public Observer(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
	{
		SubjectAchievement = subjectAchievement;
		PopupAchievement = popupAchievement;
	}

	/// <summary>
	/// Compares checkValue with four thresholds from AchievementManager, keyed by the one-based
	/// achievement number and the active scene's build index. Each tier flips once from 0 to 1 and
	/// shows the exclamation mark; tiers already flagged are left alone. With thresholds 10, 50,
	/// 100 and 500, a checkValue of 60 flags the first two. The list is written back to
	/// PlayerPrefsManager even when nothing changed.
	/// </summary>
	protected void CheckFinish(int index, int checkValue)
	{
		List<PlayerPrefsManager.AchievementGetStateStruct> achievementGetState = PlayerPrefsManager.AchievementGetState;
		if (checkValue >= Singleton<AchievementManager>.Instance.Times1(index + 1, SceneManager.GetActiveScene().buildIndex) && achievementGetState[index].Get1 == 0)
		{
			achievementGetState[index].Get1 = 1;
			SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
		}
		if (checkValue >= Singleton<AchievementManager>.Instance.Times2(index + 1, SceneManager.GetActiveScene().buildIndex) && achievementGetState[index].Get2 == 0)
		{
			achievementGetState[index].Get2 = 1;
			SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
		}
		if (checkValue >= Singleton<AchievementManager>.Instance.Times3(index + 1, SceneManager.GetActiveScene().buildIndex) && achievementGetState[index].Get3 == 0)
		{
			achievementGetState[index].Get3 = 1;
			SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
		}
		if (checkValue >= Singleton<AchievementManager>.Instance.Times4(index + 1, SceneManager.GetActiveScene().buildIndex) && achievementGetState[index].Get4 == 0)
		{
			achievementGetState[index].Get4 = 1;
			SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
		}
		PlayerPrefsManager.AchievementGetState = achievementGetState;
	}
}
/// <summary>
/// Each subclass pairs a fixed achievement index with one counter and uses it both for tier checks
/// and for its popup row.
/// </summary>
public class ObserverTapBox : Observer
{
	public ObserverTapBox(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(0, SubjectAchievement.TapBox);
		PopupAchievement.SetElementData(0, SubjectAchievement.TapBox);
	}
}
public class ObserverReachLevel : Observer
{
	public ObserverReachLevel(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(1, SubjectAchievement.ReachLevel);
		PopupAchievement.SetElementData(1, SubjectAchievement.ReachLevel);
	}
}
public class ObserverBuyCatTimes : Observer
{
	public ObserverBuyCatTimes(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(2, SubjectAchievement.BuyCatsTimes);
		PopupAchievement.SetElementData(2, SubjectAchievement.BuyCatsTimes);
	}
}
public class ObserverOpenBoxes : Observer
{
	public ObserverOpenBoxes(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(3, SubjectAchievement.OpenBoxes);
		PopupAchievement.SetElementData(3, SubjectAchievement.OpenBoxes);
	}
}
public class ObserverFuseTimes : Observer
{
	public ObserverFuseTimes(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(4, SubjectAchievement.FuseTimes);
		PopupAchievement.SetElementData(4, SubjectAchievement.FuseTimes);
	}
}
public class ObserverReachCatLevel : Observer
{
	public ObserverReachCatLevel(SubjectAchievement subjectAchievement, PopupAchievement popupAchievement)
		: base(subjectAchievement, popupAchievement)
	{
	}

	public override void Update()
	{
		CheckFinish(5, SubjectAchievement.ReachCatLevel);
		PopupAchievement.SetElementData(5, SubjectAchievement.ReachCatLevel);
	}
}
