/*
 * Holds the values the app uses to reach its backend and cloud services: base addresses, route
 * paths, provider keys, flag reason labels, ad unit ids and AWS region endpoints. Route paths
 * start with a slash and the base addresses end without one, so appending a path to a base gives a
 * well-formed URL. Only the four identity and notification values are const; the rest are static
 * fields, so code can reassign them at run time.
 */
using System;

using Amazon;

namespace Tordevo.API
{
    public class TordevoAPIStrings
    {
        /// <summary>
        /// Const values are copied into referencing code when it is compiled. Any other assembly
        /// must be rebuilt after a change here.
        /// </summary>
        public const string IdentityPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID";
        public const string IdentityPoolArn = "YOUR_COGNITO_IDENTITY_POOL_ARN";
        public const string AndroidPlatformApplicationArn = "YOUR_SNS_ANDROID_PLATFORM_APPLICATION_ARN";
        public const string iOSPlatformApplicationArn = "YOUR_SNS_IOS_PLATFORM_APPLICATION_ARN";

        /// <summary>
        /// Display text, not part of any request.
        /// </summary>
        public static string TordevoVersion = "Tordevo Version 1.21";

        /// <summary>
        /// Production and test bases differ in scheme as well as host: the test one uses plain
        /// http.
        /// </summary>
        public static string ServerBase = "https://data.musicshare.example";
        public static string ServerTestBase = "http://test.musicshare.example";

        /// <summary>
        /// Each route is appended directly to a base address, with no extra separator needed.
        /// </summary>
        public static string LoginEndPoint = "/login";
        public static string AboutEndPoint = "/about";
        public static string SearchEndPoint = "/search";
        public static string SignupEndPoint = "/signup";
        public static string UpdateProfileEndPoint = "/update_profile";
        public static string NewPostEndPoint = "/new_post";
        public static string NewPlaylistEndPoint = "/new_playlist";
        public static string AddSongToPlaylistEndPoint = "/add_song";
        /// <summary>
        /// Some paths differ from their field names: this one is plural ("/get_posts"). Search by
        /// the path string when tracing a route.
        /// </summary>
        public static string GetPostEndPoint = "/get_posts";
        public static string GetPlayListEndPoint = "/get_playlists";
        public static string CheckUsernameEndPoint = "/check_username";
        public static string NewProfileEndPoint = "/new_profile";
        public static string AddCommentToPostEndPoint = "/add_post_comment";
        public static string AddLikeToPostEndPoint = "/add_post_like";
        public static string GetProfileEndPoint = "/get_profile";
        public static string UploadImageEndPoint = "/uploadimage";
        public static string RemovePostEndPoint = "/remove_post";
        public static string EditPostEndPoint = "/edit_post";
        public static string SearchPostEndPoint = "/search_post";
        public static string SearchUsernameEndPoint = "/search_username";
        public static string NewGroupEndPoint = "/new_group";
        public static string RemoveGroupEndPoint = "/remove_group";
        public static string AddUserToGroupEndPoint = "/add_user_to_group";
        public static string RemoveUserFromGroupEndPoint = "/remove_user_from_group";
        public static string GetGroupEndPoint = "/get_groups";
        public static string ResetPasswordEndPoint = "/reset_password";
        public static string ChangePasswordEndPoint = "/change_password";
        public static string RenamePlaylistEndPoint = "/rename_playlist";
        public static string RemoveSongEndPoint = "/remove_song";
        public static string RemovePlaylistEndPoint = "/remove_playlist";
        public static string CheckLikesEndPoint = "/check_likes";
        public static string RemovePostLikeEndPoint = "/remove_post_like";
        public static string GetUsersIFollowEndPoint = "/get_users_i_follow";
        public static string GetUsersFollowMeEndPoint = "/get_users_follow_me";
        public static string FollowUserEndPoint = "/follow_user";
        public static string UnfollowUserEndPoint = "/unfollow_user";
        public static string AddPostToGroupsEndPoint = "/add_post_to_groups";
        public static string GetGroupPostsEndPoint = "/get_group_posts";
        public static string RemovePostFromGroupEndPoint = "/remove_post_from_group";
        public static string GetSinglePostEndPoint = "/get_single_post";
        public static string GetNotificationsEndPoint = "/get_notifications";
        public static string GetNewsFeedEndPoint = "/get_newsfeed";
        /// <summary>
        /// Another name mismatch: SharePostEndPoint sends "/new_post_share".
        /// </summary>
        public static string SharePostEndPoint = "/new_post_share";
        /// <summary>
        /// These paths mix upper and lower case. Any change to their case changes the exact text
        /// sent to the server.
        /// </summary>
        public static string UpdateEULAEndPoint = "/update_EULA";
        public static string UpdatePrivacyEndPoint = "/update_Privacy";
        public static string UpdateArnEndPoint = "/new_arn";
        public static string UpdateOver13EndPoint = "/update_Over13";
        public static string UpdateAdsEndPoint = "/update_Ads";
        public static string GetAdsEndPoint = "/get_ads";
        public static string UpdateFollowersCountEndPoint = "/update_followers_count";
        public static string HidePostEndPoint = "/hide_post";
        public static string GetHiddenPostEndPoint = "/get_hidden_post";
        /// <summary>
        /// BlockUserEndPoint maps to "/add_block" and GetBlockedUsersEndPoint to "/get_block_data";
        /// the field names do not follow the path text.
        /// </summary>
        public static string BlockUserEndPoint = "/add_block";
        public static string GetBlockedUsersEndPoint = "/get_block_data";
        public static string RemoveBlockUserEndPoint = "/remove_block";
        public static string UpdateExplicitSettingEndPoint = "/update_explicit_setting";
        public static string FlagPostEndPoint = "/flag_post";
        public static string SearchSongEndPoint = "/search_song";
        public static string CheckUserFollowEndPoint = "/check_user_following";
        public static string GetTopFollowersEndPoint = "/get_top_followers";
        public static string SearchAlbumEndPoint = "/search_album";
        public static string AddNewSubscribedEndPoint = "/add_new_subscribed";
        public static string CheckSubscribedEndPoint = "/check_subscribed";
        /// <summary>
        /// The subscription paths are not parallel: add and check use "subscribed", while removal
        /// uses "/remove_subscribed_user".
        /// </summary>
        public static string RemoveSubscribedEndPoint = "/remove_subscribed_user";

        public static string ProviderApple = "apple"; // Has to be lower case
        public static string ProviderSpotify = "spotify"; // Has to be lower case

        /// <summary>
        /// Flag reasons are full display words, and some contain spaces, such as "Suicide or
        /// Self-Injury" and "Hate Speech". Any use of them inside a URL needs encoding.
        /// </summary>
        public static string FlagReasonNudity = "Nudity";
        public static string FlagReasonViolence = "Violence";
        public static string FlagReasonHarassment = "Harassment";
        public static string FlagReasonSuicide = "Suicide or Self-Injury";
        public static string FlagReasonSpam = "Spam";
        public static string FlagReasonHate = "Hate Speech";
        public static string FlagReasonTerrorism = "Terrorism";

        /// <summary>
        /// Ad unit ids are split by platform, one for each newsfeed.
        /// </summary>
        public static string AdMobAndroidNewsfeedUnit = "YOUR_ADMOB_ANDROID_NEWSFEED_UNIT_ID";
        public static string AdMobIOSNewsfeedUnit = "YOUR_ADMOB_IOS_NEWSFEED_UNIT_ID";

        /// <summary>
        /// The Cognito and SNS clients are pointed at the same region. The identity pool and
        /// platform ARNs above must belong to that region for lookups to succeed.
        /// </summary>
        public static RegionEndpoint CognitoRegion = RegionEndpoint.USEast1;
        public static RegionEndpoint SnsRegion = RegionEndpoint.USEast1;
    }
}
