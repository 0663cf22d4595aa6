/*
 * Wraps Facebook login and Graph calls, plus PlayFab leaderboard and statistics calls, behind
 * static methods that report through callbacks. LogIn signs into Facebook, saves the access token
 * in PlayerPrefs and hands over to PlayFabLogin, which signs into PlayFab, remembers the player id
 * and fetches the Facebook name and picture. Most PlayFab methods first check for a PlayFab client
 * session and, if there is none, run PlayFabLogin with the saved token before building their
 * request. The name and picture are written to ArchiveManager and passed to callbacks that
 * GetSelfInfo keeps in shared static fields. Methods without a name argument take the statistic
 * from the current game mode through LEADERBOARD_NAME.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class SocialUtil
{
		/// <summary>
		/// PlayerPrefs key under which LogIn stores the Facebook access token; PlayFabLogin reads
		/// it back from there, so a token saved in an earlier session can still be used.
		/// </summary>
		private static string FB_TOKEN = "FBTOKEN";
		/// <summary>
		/// Title id sent with every PlayFab login request built by PlayFabLogin.
		/// </summary>
		private static string PLAYFAB_TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";
		//归档中存储的用户名字
		public static string displayName;
		//归档中存储的用户头像
		public static string avatarUrl;

		//等待获取用户名字的回调
		private static Action<string> getNameAction;
		//等待获取用户头像的回调
		private static Action<string> getAvatarUrlAction;

		//在PlayFab中的ID
		private static string playFabId;
	
		/// <summary>
		/// Statistic for Normal mode; LEADERBOARD_NAME returns the same string when the mode is
		/// Normal.
		/// </summary>
		public static string NORMAL_LEADERBOARD_NAME
		{
				get { return "BlockLeaderboard"; }
		}

		public static string TIME_LEADERBOARD_NAME
		{
				get { return "BlockLeaderboardForTime"; }
		}

		/// <summary>
		/// Evaluated at every read: GameMode.Normal gives "BlockLeaderboard" and any other mode,
		/// such as Time, gives "BlockLeaderboardForTime". Requests built inside the deferred
		/// delegates read it when they run, which can be after a pending PlayFab login finishes.
		/// </summary>
		public static string LEADERBOARD_NAME
		{
				get
				{
						return GameController.currentGameMode == GameMode.Normal
								? "BlockLeaderboard"
								: "BlockLeaderboardForTime";
				}
		}

		//登陆
		public static void LogIn(Action<bool> completeAction)
		{
				// Asks for public profile and email read permissions; completeAction must not be
				// null, because every branch calls it without a check.
				var readList = new List<string>();
				readList.Add("public_profile");
				readList.Add("email");
				FB.LogInWithReadPermissions(readList, delegate (ILoginResult result)
				{
						// A null result, an error or a cancel all count as failure, and no token
						// is saved.
						if (result == null || !string.IsNullOrEmpty(result.Error) ||
						    result.Cancelled)
						{
								completeAction(false);
								return;
						}
						if (!string.IsNullOrEmpty(result.RawResult))
						{
								// The token has to be saved first, because PlayFabLogin reads it
								// from PlayerPrefs rather than taking it as an argument.
								PlayerPrefs.SetString(FB_TOKEN,
										result.ResultDictionary["access_token"].ToString());
								// The caller gets the PlayFab login outcome, so a Facebook success
								// still reports false if PlayFab rejects the token.
								PlayFabLogin(delegate(bool obj) { completeAction(obj); });
						}
						else
						{
								completeAction(false);
						}
				});
		}

		/// <summary>
		/// CreateAccount lets the first Facebook login create the PlayFab account, so later calls
		/// can rely on one existing.
		/// </summary>
		private static void PlayFabLogin(Action<bool> completeAction)
		{
				PlayFabClientAPI.LoginWithFacebook(
						new LoginWithFacebookRequest()
						{
								AccessToken = PlayerPrefs.GetString(FB_TOKEN),
								CreateAccount = true,
								TitleId = PLAYFAB_TITLE_ID
						},
						delegate(LoginResult obj)
						{
								Debug.Log("登录:" + obj.PlayFabId);
								// GetSelfLeaderboardPosition sends this id; until a login succeeds
								// it stays null.
								playFabId = obj.PlayFabId;
								// Both refreshes are started without waiting, so
								// completeAction(true) does not wait for the name and picture to
								// arrive.
								UpdatePlayFabDisplayName();
								UpdatePlayFabAvatarUrl();
								if (completeAction != null) completeAction(true);
						},
						delegate(PlayFabError obj)
						{
								Debug.Log("登录 PlayFab失败:" + obj.ErrorMessage);
								if (completeAction != null) completeAction(false);
						});
		}

		// 请求publish_action 权限
		public static void GetPublishActionsPermission(Action<bool> completeAction)
		{
				// Publish permission is only requested from a user already logged in to Facebook;
				// otherwise the answer is false and no dialog is shown.
				if (FB.IsLoggedIn)
				{
						var publishList =
								new List<string>(new[] {"publish_actions"});
						FB.LogInWithPublishPermissions(publishList,
								delegate(ILoginResult result)
								{
										if (result == null || !string.IsNullOrEmpty(result.Error) ||
										    result.Cancelled)
										{
												completeAction(false);
										}
										else if (!string.IsNullOrEmpty(result.RawResult))
										{
												completeAction(true);
										}
										else
										{
												completeAction(false);
										}
								});
				}
				else
				{
						completeAction(false);
				}
		}

		//拉取排名

		public static void GetFriendsScores(Action<List<PlayerLeaderboardEntry>> completeAction)
		{
				// Kept as a delegate so it can run right away or after the PlayFab login started
				// below.
				Action getScores = delegate()
				{
						var leaderboardRequest = new GetFriendLeaderboardRequest();
						// Asks for up to 100 friend entries from StartPosition 0 of the current
						// mode's statistic, each with avatar URL and display name.
						leaderboardRequest.MaxResultsCount = 100;
						leaderboardRequest.StatisticName = LEADERBOARD_NAME;
						leaderboardRequest.StartPosition = 0;
						leaderboardRequest.ProfileConstraints = new PlayerProfileViewConstraints()
						{
								ShowAvatarUrl = true,
								ShowDisplayName = true
						};
						PlayFabClientAPI.GetFriendLeaderboard(leaderboardRequest,
								delegate(GetLeaderboardResult obj) { completeAction(obj.Leaderboard); },
								delegate(PlayFabError obj)
								{
										// A null list is how failure reaches the caller.
										completeAction(null);

										Debug.Log("haha:" + obj.ErrorMessage);
								});
				};
				// Without a PlayFab session it logs in first; a failed login yields null and no
				// leaderboard request is sent.
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										getScores();
								}
								else
								{
										completeAction(null);
								}
						});
				}
				else
				{
						getScores();
				}
		}

		//排行榜、

		public static void GetLeaderboard(string name,
				Action<List<PlayerLeaderboardEntry>> completeAction)
		{
				Action getScores = delegate()
				{
						var leaderboardRequest = new GetLeaderboardRequest();
						leaderboardRequest.MaxResultsCount = 100;
						// The statistic is the caller's name, not the one chosen by the game mode.
						leaderboardRequest.StatisticName = name;
						leaderboardRequest.StartPosition = 0;
						leaderboardRequest.ProfileConstraints = new PlayerProfileViewConstraints()
						{
								ShowAvatarUrl = true,
								ShowDisplayName = true
						};
						PlayFabClientAPI.GetLeaderboard(leaderboardRequest,
								delegate(GetLeaderboardResult obj) { completeAction(obj.Leaderboard); },
								delegate(PlayFabError obj)
								{
										completeAction(null);

										Debug.Log("拉取排行版数据错误:" + obj.ErrorMessage);
								});
				};
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										getScores();
								}
								else
								{
										completeAction(null);
								}
						});
				}
				else
				{
						getScores();
				}
		}

		/// <summary>
		/// Same request as GetLeaderboard but with LEADERBOARD_NAME, read when the request is
		/// built.
		/// </summary>
		public static void GetScores(Action<List<PlayerLeaderboardEntry>> completeAction)
		{
				Action getScores = delegate()
				{
						var leaderboardRequest = new GetLeaderboardRequest();
						leaderboardRequest.MaxResultsCount = 100;
						leaderboardRequest.StatisticName = LEADERBOARD_NAME;
						leaderboardRequest.StartPosition = 0;
						leaderboardRequest.ProfileConstraints = new PlayerProfileViewConstraints()
						{
								ShowAvatarUrl = true,
								ShowDisplayName = true
						};
						PlayFabClientAPI.GetLeaderboard(leaderboardRequest,
								delegate(GetLeaderboardResult obj) { completeAction(obj.Leaderboard); },
								delegate(PlayFabError obj)
								{
										completeAction(null);

										Debug.Log("haha:" + obj.ErrorMessage);
								});
				};
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										getScores();
								}
								else
								{
										completeAction(null);
								}
						});
				}
				else
				{
						getScores();
				}
		}

		//更新分数
		public static void UpdateScore(string name, int score, Action<bool> completeAction)
		{
				Action updateScore = delegate()
				{
						var statisticRequest = new UpdatePlayerStatisticsRequest();
						// Sends one statistic; for example UpdateScore("BlockLeaderboard", 120,
						// cb) sends a single entry BlockLeaderboard = 120.
						var statistic = new StatisticUpdate {StatisticName = name, Value = score};
						statisticRequest.Statistics = new List<StatisticUpdate>(new[] {statistic});
						PlayFabClientAPI.UpdatePlayerStatistics(statisticRequest,
								delegate(UpdatePlayerStatisticsResult obj)
								{
										Debug.Log("更新分数:" + obj);
										// completeAction is optional in both overloads; every
										// branch checks it for null.
										if (completeAction != null) completeAction(true);
								},
								delegate(PlayFabError obj)
								{
										Debug.Log("haha:" + obj.ErrorMessage);
										if (completeAction != null) completeAction(false);
								});
				};
				// If this login fails, completeAction is told so.
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										updateScore();
								}
								else if (completeAction != null)
								{
										completeAction(false);
								}
						});
				}
				else
				{
						updateScore();
				}
		}

		//更新分数
		public static void UpdateScore(int score, Action<bool> completeAction)
		{
				Action updateScore = delegate()
				{
						var statisticRequest = new UpdatePlayerStatisticsRequest();
						// Mode-dependent: in Time mode the score goes to
						// "BlockLeaderboardForTime".
						var statistic = new StatisticUpdate {StatisticName = LEADERBOARD_NAME, Value = score};
						statisticRequest.Statistics = new List<StatisticUpdate>(new[] {statistic});
						PlayFabClientAPI.UpdatePlayerStatistics(statisticRequest,
								delegate(UpdatePlayerStatisticsResult obj)
								{
										Debug.Log("更新分数:" + obj);
										if (completeAction != null) completeAction(true);
								},
								delegate(PlayFabError obj)
								{
										Debug.Log("haha:" + obj.ErrorMessage);
										if (completeAction != null) completeAction(false);
								});
				};
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										updateScore();
								}
								else if (completeAction != null)
								{
										completeAction(false);
								}
						});
				}
				else
				{
						updateScore();
				}
		}

		//获取个人最高分数
		public static void GetSelfScore(string name, Action<bool, int> completeAction)
		{
				Action getSelfScoreAction = delegate()
				{
						var statisticRequest = new GetPlayerStatisticsRequest();
						statisticRequest.StatisticNames = new List<string>(new[] {name});
						PlayFabClientAPI.GetPlayerStatistics(statisticRequest,
								delegate(GetPlayerStatisticsResult obj)
								{
										// A player who has no value for the statistic yet, such as
										// one who has never called UpdateScore, reads as success
										// with 0.
										if (obj.Statistics == null || obj.Statistics.Count <= 0)
										{
												completeAction(true, 0);
										}
										else
										{
												// Only one statistic name is requested, so only the
												// first entry is read.
												completeAction(true, obj.Statistics[0].Value);
										}
								},
								delegate(PlayFabError obj)
								{
										// Errors report a failed read, not a zero score.
										completeAction(false, 0);
										Debug.LogError(obj.ErrorMessage);
								});
				};

				// If login fails here, completeAction reports a failed read.
				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										getSelfScoreAction();
								}
								else
								{
										completeAction(false, 0);
								}
						});
				}
				else
				{
						getSelfScoreAction();
				}
		}

		//获取个人最高分数
		public static void GetSelfScore(Action<bool, int> completeAction)
		{
				Action getSelfScoreAction = delegate()
				{
						var statisticRequest = new GetPlayerStatisticsRequest();
						statisticRequest.StatisticNames = new List<string>(new[] {LEADERBOARD_NAME});
						PlayFabClientAPI.GetPlayerStatistics(statisticRequest,
								delegate(GetPlayerStatisticsResult obj)
								{
										if (obj.Statistics == null || obj.Statistics.Count <= 0)
										{
												completeAction(true, 0);
										}
										else
										{
												completeAction(true, obj.Statistics[0].Value);
										}
								},
								delegate(PlayFabError obj)
								{
										completeAction(false, 0);
										Debug.LogError(obj.ErrorMessage);
								});
				};

				if (!PlayFabClientAPI.IsClientLoggedIn())
				{
						PlayFabLogin(delegate(bool obj)
						{
								if (obj)
								{
										getSelfScoreAction();
								}
								else
								{
										completeAction(false, 0);
								}
						});
				}
				else
				{
						getSelfScoreAction();
				}
		}

		// 获取自己的 名字和头像
		public static void GetSelfInfo(Action<string> getName, Action<string> getAvatarUrl)
		{
				// Both callbacks go into shared fields and replace any earlier ones, so only the
				// latest caller is told when UpdatePlayFabDisplayName or UpdatePlayFabAvatarUrl
				// finishes.
				getNameAction = getName;
				getAvatarUrlAction = getAvatarUrl;
				//如果在归档中已经存储了名字和头像则直接回调
				if (!string.IsNullOrEmpty(ArchiveManager.dispalyName))
				{
						getNameAction(ArchiveManager.dispalyName);
						// Cleared after answering from the archive so a later Facebook refresh
						// does not call it again; with no archived name the callback waits for
						// UpdatePlayFabDisplayName.
						getNameAction = null;
				}
				if (!string.IsNullOrEmpty(ArchiveManager.avatarUrl))
				{
						getAvatarUrlAction(ArchiveManager.avatarUrl);
						getAvatarUrlAction = null;
				}
		}

		/// <summary>
		/// Drops both pending callbacks, so later Facebook responses only update ArchiveManager and
		/// PlayFab.
		/// </summary>
		public static void RemoveSelfInfoAction()
		{
				getNameAction = null;
				getAvatarUrlAction = null;
		}

		//发送邀请
		public static void Invite(Action<bool> completeAction)
		{
				Action invite = delegate()
				{
						// Sends the request with a message only; every other AppRequest argument
						// is null.
						FB.AppRequest("Come play this great game!", null, null, null, null, null, null,
								delegate(IAppRequestResult result)
								{
										if (result == null || !string.IsNullOrEmpty(result.Error) ||
										    result.Cancelled)
										{
												if (completeAction != null)
														completeAction(false);
										}
										else if (!string.IsNullOrEmpty(result.RawResult))
										{
												if (completeAction != null)
														completeAction(true);
										}
										else
										{
												if (completeAction != null)
														completeAction(false);
										}
								});
				};
				// Without a Facebook session LogIn runs first; if that login fails, no invite is
				// sent and completeAction is not called.
				if (!FB.IsLoggedIn)
				{
						LogIn(delegate(bool obj)
						{
								if (obj)
								{
										invite();
								}
						});
				}
				else
				{
						invite();
				}
		}

		//更新名字
		private static void UpdatePlayFabDisplayName()
		{
				//使用API获取名字。
				FB.API("me/?fields=name", HttpMethod.GET,
						delegate(IGraphResult result)
						{
								// Failed, cancelled and empty responses are ignored, leaving the
								// archive, the waiting callback and the PlayFab display name as
								// they were.
								if (result == null || !string.IsNullOrEmpty(result.Error) ||
								    result.Cancelled)
								{
								}
								else if (!string.IsNullOrEmpty(result.RawResult))
								{
										var request = new UpdateUserTitleDisplayNameRequest();
										//设置名字
										request.DisplayName = result.ResultDictionary["name"].ToString();
										// The name is archived and passed to the waiting callback
										// before the PlayFab update, so both get it whatever the
										// server answers.
										ArchiveManager.dispalyName = request.DisplayName;
										//回调
										if (getNameAction != null)
												getNameAction(request.DisplayName);
										//更新服务器
										PlayFabClientAPI.UpdateUserTitleDisplayName(request,
												delegate(UpdateUserTitleDisplayNameResult obj)
												{
														Debug.Log("更新名字：" + result.ResultDictionary["name"]);
												},
												delegate(PlayFabError obj)
												{
														Debug.Log("更新名字失败：" + obj.ErrorMessage);
												});
								}
								else
								{
								}
						});
		}

		//更新头像

		private static void UpdatePlayFabAvatarUrl()
		{
				//使用API获取头像。
				FB.API("me/?fields=picture", HttpMethod.GET,
						delegate(IGraphResult result)
						{
								if (result == null || !string.IsNullOrEmpty(result.Error) ||
								    result.Cancelled)
								{
								}
								else if (!string.IsNullOrEmpty(result.RawResult))
								{
										// The URL is read from the nested path picture, then data,
										// then url of the Graph response.
										var request = new UpdateAvatarUrlRequest();
										//设置头像URL
										request.ImageUrl =
												(((result.ResultDictionary["picture"] as IDictionary)["data"] as IDictionary)[
														"url"]).ToString();
										// Archived and reported before the server update, as with
										// the display name.
										ArchiveManager.avatarUrl = request.ImageUrl;
										if (getAvatarUrlAction != null)
										{
												getAvatarUrlAction(request.ImageUrl);
										}
										//更新服务器
										PlayFabClientAPI.UpdateAvatarUrl(request,
												delegate(EmptyResult obj) { Debug.Log("更新头像：" + request.ImageUrl); },
												delegate(PlayFabError obj)
												{
														Debug.Log("更新头像失败：" + obj.ErrorMessage);
												});
								}
								else
								{
								}
						});
		}

		// 获取自己的排行
		public static void GetSelfLeaderboardPosition(string name, Action<bool, int> callback)
		{
				// No login is attempted here; the request uses playFabId as set by an earlier
				// PlayFabLogin.
				var leaderboardRequest = new GetLeaderboardAroundPlayerRequest();
				// A single result asks only for the player's own entry.
				leaderboardRequest.MaxResultsCount = 1;
				leaderboardRequest.PlayFabId = playFabId;
				leaderboardRequest.StatisticName = name;
				leaderboardRequest.ProfileConstraints = new PlayerProfileViewConstraints()
				{
						ShowDisplayName = true
				};
				PlayFabClientAPI.GetLeaderboardAroundPlayer(leaderboardRequest,
						delegate(GetLeaderboardAroundPlayerResult obj)
						{
								foreach (var item in obj.Leaderboard)
								{
										// Position becomes a 1-based rank, for example Position 0
										// gives 1; the callback runs once per returned entry and
										// not at all if the list is empty.
										callback(true, item.Position + 1);
								}
						},
						delegate(PlayFabError obj) { callback(false, -1); });
		}

		/// <summary>
		/// Same as the named overload, with the statistic taken from LEADERBOARD_NAME.
		/// </summary>
		public static void GetSelfLeaderboardPosition(Action<bool, int> callback)
		{
				var leaderboardRequest = new GetLeaderboardAroundPlayerRequest();
				leaderboardRequest.MaxResultsCount = 1;
				leaderboardRequest.PlayFabId = playFabId;
				leaderboardRequest.StatisticName = LEADERBOARD_NAME;
				leaderboardRequest.ProfileConstraints = new PlayerProfileViewConstraints()
				{
						ShowDisplayName = true
				};
				PlayFabClientAPI.GetLeaderboardAroundPlayer(leaderboardRequest,
						delegate(GetLeaderboardAroundPlayerResult obj)
						{
								foreach (var item in obj.Leaderboard)
								{
										callback(true, item.Position + 1);
								}
						},
						delegate(PlayFabError obj) { callback(false, -1); });
		}

		/// <summary>
		/// Reads the player's app requests from the Graph API only when logged in to Facebook;
		/// success means a non-empty raw response.
		/// </summary>
		public static void GetRequests(Action<bool, List<FBRequest>> completeAction)
		{
				if (FB.IsLoggedIn)
				{
						FB.API("me/Apprequests", HttpMethod.GET,
								delegate(IGraphResult result)
								{
										if (result == null || !string.IsNullOrEmpty(result.Error) ||
										    result.Cancelled)
										{
												completeAction(false, null);
										}
										else if (!string.IsNullOrEmpty(result.RawResult))
										{
												completeAction(true, null);
										}
										else
										{
												completeAction(false, null);
										}
										// Logged after completeAction has run, using the same
										// order of checks.
										HandleResult(result);
								});
				}
				else
				{
						completeAction(false, null);
				}
		}

		public static void DeleteRequest(string requestId, Action<bool> completeAction)
		{
				// requestId is used directly as the Graph path, and that object is deleted with
				// HTTP DELETE.
				FB.API(requestId, HttpMethod.DELETE, delegate(IGraphResult result)
				{
						if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled)
						{
								completeAction(false);
						}
						else if (!string.IsNullOrEmpty(result.RawResult))
						{
								completeAction(true);
						}
						else
						{
								completeAction(false);
						}
						HandleResult(result);
				});
		}

		/// <summary>
		/// Logs the outcome with the same priority the callers use: null, then error, cancelled,
		/// non-empty raw result, otherwise empty; except for null it also logs result.ToString().
		/// </summary>
		private static void HandleResult(IResult result)
		{
				if (result == null)
				{
						Debug.Log("result == null");
						return;
				}
				if (!string.IsNullOrEmpty(result.Error))
				{
						Debug.Log("Error Response:" + result.Error);
				}
				else if (result.Cancelled)
				{
						Debug.Log("Cancelled Response:" + result.RawResult);
				}
				else if (!string.IsNullOrEmpty(result.RawResult))
				{
						Debug.Log("Success Response:" + result.RawResult);
				}
				else
				{
						Debug.Log("Empty Response");
				}

				Debug.Log(result.ToString());
		}
}
