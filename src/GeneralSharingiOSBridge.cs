using UnityEngine;
#if UNITY_IOS && ENABLE_SOCIAL_SHARING
using System.Runtime.InteropServices;
#endif

public class GeneralSharingiOSBridge{

#region C Functions
#if UNITY_IOS && ENABLE_SOCIAL_SHARING
	[DllImport ("__Internal")]
	private static extern void _GeneralSharingInit (string urlScheme);

	[DllImport ("__Internal")]
	private static extern void _GeneralSharingShowUsWithShareDialog (string subject, string imageAddress, string text, string urlString,
		bool addGamePreviewText, float screenShotWidth, float screenShotHeight, int rect_x, int rect_y, // <--| also facebook specific
		bool isEasyMobileShare, bool waitForScreenshot, string appStoreID,
		bool fb, bool twitter, bool gplus, bool tumblr, bool pinterest, bool reddit, bool instagram, bool mail, bool sms, bool skype, bool system, bool linkedIn);

		[DllImport ("__Internal")]
	private static extern int _GeneralSharingIsSocialNetworkAvailable (int index);

		[DllImport ("__Internal")]
	private static extern void _GeneralSharingSetMailSubject (string subject);

		[DllImport ("__Internal")]
	private static extern void _GeneralSharingSetMailBody (string body, bool isHTML);

		[DllImport ("__Internal")]
	private static extern void _GeneralSharingSetMailAttachments (int number, string[] mailAttachments);

	[DllImport ("__Internal")]
	private static extern void _GeneralSharingInstagram (string imageAddress);

#endif
#endregion

#region Interface Methods
#if UNITY_IOS && ENABLE_SOCIAL_SHARING
	public static void InitializeShare (string urlScheme)
	{
		_GeneralSharingInit (urlScheme);
	}

	public static void ShowShareSheetWithText (ShareDialog sender)
	{
		// Social networks and their index should match the ones listed in SocialNetwork enum
		bool fb = sender.showDefaultFacebook || (sender.includedActionForFacebook == IncludedButtonTypeFacebook.Text);
		bool twitter = sender.showDefaultTwitter || (sender.includedActionForTwitter == IncludedButtonTypeTwitter.Tweet);
		bool gplus = sender.showDefaultGooglePlus || (sender.includedActionForGooglePlus == IncludedButtonTypeGooglePlus.Share);
		bool tumblr = sender.showDefaultTumblr || (sender.includedActionForTumblr == IncludedButtonTypeTumblr.OnlyText);
		bool reddit = sender.showDefaultReddit || (sender.includedActionForReddit == IncludedButtonTypeReddit.Submission);
		bool mail = sender.showDefaultMail || (sender.includedActionForMail == IncludedButtonTypeMail.Mail);
		bool sms = sender.showDefaultSMS || (sender.includedActionForSMS == IncludedButtonTypeSMS.Message);
		bool skype = sender.showDefaultSkype || (sender.includedActionForSkype == IncludedButtonTypeSkype.Message);
		bool linkedIn = sender.showDefaultLinkedIn || (sender.includedActionForLinkedIn == IncludedButtonTypeLinkedIn.Text);

		// Instagram internal button
		bool instagram = sender.showDefaultInstagram || (sender.includedActionForInstagram == IncludedButtonTypeInstagram.PhotoOnly);
		if (instagram)
			_GeneralSharingInstagram (GeneralFunctions.ScreenshotFullPath);

		// Pinterest custom button
		bool pinterest = sender.showDefaultPinterest || (sender.includedActionForPinterest == IncludedButtonTypePinterest.PhotoOnly);
		if (pinterest)
			Pinterest.CreatePin (GeneralFunctions.ScreenshotFullPath, sender.urlForPinterest, sender.messageForPinterest);

		// Send sender info to native code
		int rect_x = 0, rect_y = 0; // <--| These inputs won't be read in native function, set them zero
		_GeneralSharingShowUsWithShareDialog (sender.subject, sender.imageAddress, sender.text, sender.urlString,
            sender.addGamePreviewText, sender.screenShotHeight, sender.screenShotWidth, rect_x, rect_y,
            true, true, sender.appStoreID, fb, twitter, gplus, tumblr, pinterest, reddit, instagram, mail, sms, skype, sender.showDefaultSystem, linkedIn);
	}

	public static void PreparePhotoForSharing (ShareDialog sender)
	{
		_GeneralSharingShowUsWithShareDialog ("", "", "", "",
			sender.addGamePreviewText, sender.screenShotHeight, sender.screenShotWidth, sender.rect_x, sender.rect_y,
			true, true, "", false, false, false, false, false, false, false, false, false, false, false, false, false);
	}

	public static string CheckSocialNetworkAvailability (int index)
	{
		int metCode = _GeneralSharingIsSocialNetworkAvailable (index);
		return GeneralFunctions.ServiceAvailabilityMetCodeToErrorMessage (metCode);
	}

	public static void SetMailSubject (string subject)
	{
		_GeneralSharingSetMailSubject (subject);
	}

	public static void SetMailBody (string body, bool isHTML)
	{
		_GeneralSharingSetMailBody (body, isHTML);
	}

	public static void SetMailAttachments (params string[] attachments)
	{
		_GeneralSharingSetMailAttachments (attachments.Length, attachments);
	}

#endif
#endregion

}
