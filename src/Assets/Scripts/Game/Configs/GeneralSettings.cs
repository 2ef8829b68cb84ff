/*
 * A flat set of global settings read as one object. It covers screen resolution and frame rate,
 * touch, swipe, scroll and rotation tuning, camera transition intervals, location and
 * congratulation locale keys and images, asset bundle loading and reload attempts, dev and prod
 * server addresses, and payment, connection-check and heartbeat intervals.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
	public class GeneralSettings
	{
		public bool USE_TUTOR;
		public int targetResolutionWidth;
		public int targetResolutionHeight;
		public int targetFrameRate;
		public string fbGroupUrl;
		public string vkGroupUrl;
		public float forcePower;
		public int maxTierCount;
		public float touchAreaPercentForScroll;
		public float touchAreaPercentForSwipe;
		public float scrollSpeed;
		public int maxTierScore;
		public int countBottomItems;

		/// <summary>
		/// These three are lists, so the number of entries comes from the data, not from the code.
		/// </summary>
		public List<int> workplaceCountOnScreen;
		public List<float> CameraTransitionTimeIntervals;
		public List<float> CameraUnitTransitionTimeIntervals;
		
		public string albumName;
		public string albumCaption;
		public float RotateSensitivity;
		public float deltaAngleX;
		public float deltaAngleZ;
		public float lastChanceTimePersentage;
		public string baseBundleUrl;
		public bool useAssetBudles;
		public float dragHoldTime;

		public float videoCarMultiplier;

		public string locationLocalKey;
		public string congratulationGradeLocationLocalKey;
		public string congratulationGradeLocationImage;
		public string congratulationHireUnitLocalKey;
		public string congratulationHireUnitImage;
		public string congratulationHireManagerLocalKey;
		public string congratulationHireManagerImage;
		public int maxLocationLevel;
		public float idlePlayerTime;

		public int countAttemptAssetReload;
		public bool isDevRelease;
		public string devServer;
		public string prodServer;

		/// <summary>
		/// The ConfigHeader attributes mark the start of a labelled group of fields. They carry no
		/// value into the settings themselves.
		/// </summary>
		[ConfigHeader(Header = "Payment Expired Time")]
		public int expiredTime;
		[ConfigHeader(Header = "Check connection settings")]
		public int interval;
		public string checkConnectionUrl;

		[ConfigHeader(Header = "Heart beat interval")]
		public float heartInterval;

		/// <summary>
		/// sendInteval is the only field here with an initializer. It keeps 10 when the loaded data
		/// does not set it.
		/// </summary>
		[ConfigHeader(Header = "")]
		public float sendInteval = 10;
	}
}
