/*
 * Declares the enums that configure AdColony ads: the orientation an ad may show in, where an
 * in-app-purchase engagement appears, the kind of zone, and user metadata for gender, marital
 * status and education level. Only the metadata enums set a value, Unknown = 0, so each metadata
 * field defaults to Unknown.
 */
using System;

namespace AdColony
{
	/// <summary>
	/// AdColony ad orientation enum.
	/// </summary>
	public enum AdOrientationType
	{
		/// <summary>
		/// Portrait is 0, Landscape 1 and All 2.
		/// </summary>
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll
	}

	/// <summary>
	/// I a p engagement enum.
	/// </summary>
	public enum AdsIAPEngagementType
	{
		/// <summary>
		/// EndCard is 0, so it is the default engagement type.
		/// </summary>
		AdColonyIAPEngagementEndCard,
		AdColonyIAPEngagementOverlay
	}

    /// <summary>
    /// AdColony Ad Zone Type enum.
    /// </summary>
    public enum AdZoneType
    {
        /// <summary>
        /// Interstitial is 0, Banner 1 and Native 2; the semicolon after the enum's closing brace
        /// is legal and has no effect.
        /// </summary>
        AdColonyZoneTypeInterstitial,
        AdColonyZoneTypeBanner,
        AdColonyZoneTypeNative
    };

	/// <summary>
	/// AdColony gender type enum.
	/// </summary>
	public enum AdMetadataGenderType
	{
		/// <summary>
		/// The gender is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The gender is male.
		/// </summary>
		Male,

		/// <summary>
		/// The gender is female.
		/// </summary>
		Female,
	}

	/// <summary>
	/// AdColony Marital Status type enum.
	/// </summary>
	public enum AdMetadataMaritalStatusType
	{
		/// <summary>
		/// The Marital Status is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The marital status is single.
		/// </summary>
		Single,

		/// <summary>
		/// The marital status is married.
		/// </summary>
		Married	
	}

	/// <summary>
	/// AdColony education level type enum.
	/// </summary>
	public enum AdMetadataEducationLevelType	
	{
		/// <summary>
		/// The education level is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The education level is grade school.
		/// </summary>
		GradeSchool,

		/// <summary>
		/// The education level is some high school.
		/// </summary>
		SomeHighSchool,
		
		/// <summary>
		/// The education level is high school.
		/// </summary>
		HighSchool,
		
		/// <summary>
		/// The education level is some college.
		/// </summary>
		SomeCollege,
		
		/// <summary>
		/// The education level is associate degree.
		/// </summary>
		AssociateDegree,
		
		/// <summary>
		/// The education level is bachelor degree.
		/// </summary>
		BachelorDegree,
		
		/// <summary>
		/// The education level is graduate degree.
		/// </summary>
		GraduateDegree
	}
}
