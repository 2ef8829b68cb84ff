/*
 * Runs a scripted autotest loaded from JSON. Start registers one producer per action type and,
 * when PlayerPrefs holds a test name, loads that test. Update advances a clock and hands each due
 * element to the producer for its type. Producers either drive the game or check its state,
 * reporting mismatches through AddError. The collected error text decides the pass or fail line
 * logged once every element has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.Game.AutotestTEST
{
	class AutoTest
	{
		public List<OneAutoTestElement> elements = new List<OneAutoTestElement>();
	}

	class AutotestController : MonoBehaviour
	{
		/// <summary>
		/// Seconds accumulated across Update calls while a test is loaded; each element's time is
		/// compared against it.
		/// </summary>
		float time = 0f;

		AutoTest autoTest;
		Dictionary<AutoTestActionType, BaseAutoTestProducer> producers = new Dictionary<AutoTestActionType, BaseAutoTestProducer> ();
		string autoTestName;
		/// <summary>
		/// Collects failure messages; an empty string at the end means the test passed.
		/// </summary>
		string error = string.Empty;
		bool allTests = false;
		void Start()
		{
			// Every action type used in a test file needs an entry here, or the dictionary lookup
			// in Update throws KeyNotFoundException.
			producers.Add (AutoTestActionType.CLICK_BY_NAME, new ClickAutoTestProducer ());
			producers.Add (AutoTestActionType.SCREENSHOT, new ScreenshotAutoTestProducer ());
			producers.Add (AutoTestActionType.CheckCoinsCoint, new CheckCoinsCointAutoTestProducer ());
			producers.Add (AutoTestActionType.AddResources, new AddResourcesAutoTestProducer ());
			producers.Add (AutoTestActionType.CheckDetailsCoint, new CheckDetailsCointAutoTestProducer ());
			producers.Add (AutoTestActionType.ClickOnMainButton, new ClickOnMainButton ());
			producers.Add (AutoTestActionType.HireUnit, new HireUnit ());
			producers.Add (AutoTestActionType.CheckIfUnitHired, new CheckIfUnitHire ());

			producers.Add (AutoTestActionType.CheckDetailInInventory, new CheckDetailInInventory ());
			producers.Add (AutoTestActionType.CheckDetailInCrafting, new CheckDetailInCrafting ());
			producers.Add (AutoTestActionType.StartCraftDetail, new StartCraftDetail ());
			producers.Add (AutoTestActionType.SkipCraftDetail, new SkipCraftDetail ());
			producers.Add (AutoTestActionType.MoveDetailToStorage, new MoveDetailToStorage ());

			producers.Add (AutoTestActionType.SkipCraftCar, new SkipCraftCar ());
			producers.Add (AutoTestActionType.MoveCarToGarage, new MoveCarToGarage ());
			producers.Add (AutoTestActionType.SellCar, new SellCar ());
			producers.Add (AutoTestActionType.CheckIfCarInCrafting, new CheckIfCarInCrafting ());
			producers.Add (AutoTestActionType.CheckIfCarInGarage, new CheckIfCarInGarage ());


			if (PlayerPrefs.HasKey ("TEST")) 
			{
				autoTestName = PlayerPrefs.GetString ("TEST");
				autoTest = JsonHelper.LoadJson<AutoTest> ("autotests/" + autoTestName + ".json", false);
				allTests = PlayerPrefs.HasKey ("AllTests");
				// The key is removed after loading, so the test runs only on this launch unless a
				// name is stored again.
				PlayerPrefs.DeleteKey ("TEST");
				PlayerPrefs.Save ();
			}
		}

		void Update ()
		{
			if (autoTest == null)
				return;
			if (autoTest.elements.Count <= 0)
				return;
			time += Time.deltaTime;
			// All elements due by now run in list order within the same frame. Removing one and
			// then decrementing i keeps the next element from being skipped. For example, with
			// times 1.0 and 2.5 and time at 1.2, only the first runs now.
			for (int i = 0; i < autoTest.elements.Count; i++) {
				OneAutoTestElement elem = autoTest.elements [i];
				if (elem.time <= time) {
					producers [elem.type].TEST (elem, this);
					autoTest.elements.RemoveAt (i);
					i--;
				}

			}
			// This logs only once, because the next Update returns early on the empty list.
			if (autoTest.elements.Count == 0)
				Debug.Log ("Autotest " + autoTestName + ": " + (string.IsNullOrEmpty (error) ? "passed, no errors" : "failed:\n" + error));
		}

		public void AddError(string format)
		{
			error += format+ ";\n";
		}
	}
}
