/*
 * Keeps this device's player profile and score records in DynamoDB and queries leaderboards from
 * secondary indexes. The device identifier is persisted in PlayerPrefs and serves as the user key.
 * Profile reads and writes go through InitUser, which loads or creates the cached Self record,
 * while rank queries go through the low-level client. Game events registered in InitRegister feed
 * crown and score saves. The three paged rank queries share one static continuation key, so a new
 * query resumes wherever the previous one left off.
 */
using System.Collections.Generic;
using System.Linq;

using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.DataModel;

using Amazon.DynamoDBv2.Model;
using UnityEngine;

using Amazon;
using Amazon.DynamoDBv2;
using System;
using Amazon.Runtime;
using IAmazonDynamoDB = Amazon.DynamoDBv2.IAmazonDynamoDB;

/// <summary>
/// Stateless static facade: every member is static, and callers reach profile, score and
/// leaderboard data through it without creating an instance.
/// </summary>
public class GameState
{
   /// <summary>
   /// Cached profile of this device's user; it stays null until InitUser succeeds, and a failed
   /// save resets it to null so the next call tries again.
   /// </summary>
   public static User Self;
   /// <summary>
   /// Holds the record from the last successful normal-mode save; a failed save leaves the previous
   /// value in place.
   /// </summary>
   public static NormalScore SelfNormalScore;
   /// <summary>
   /// Holds the record from the last successful endless-mode save, updated the same way as
   /// SelfNormalScore.
   /// </summary>
   public static EndlessScore SelfEndlessScore;

    public static string UUID
    {
        // Builds a fresh GUID on every read, so two reads never return the same value.
        get { return Guid.NewGuid().ToString();}
    }

    /// <summary>
    /// Wires three game events to the save methods; call it once, since each call registers the
    /// handlers again.
    /// </summary>
    public static void InitRegister()
    {
        EventHandler.RegisterEvent<int>("PostCrown2Rank", crown =>
        {
            Debug.Log("Post Crown Rank .... " + crown);
            SaveCrown(crown);
        });

        EventHandler.RegisterEvent<int, string, int>("SendStageScore2Rank", (songId, songName, score) =>
        {
            Debug.Log("Post Crown Rank .... " + songId + " score " +  score);
            // The numeric song id is stored as a string key, so song 12 becomes "12".
            SaveTopScore(songId+"", score, null);
        });

        EventHandler.RegisterEvent<int, string, int>("SendStageEndlessScoreRank", (songId, songName, score) =>
        {
            Debug.Log("Post Crown Rank .... " + songId + " score " + score);
            SaveEndlessTopScore(songId + "", score, null);

        });
    }


    public static string ServerUUID
    {
        get
        {
            // Only the first read stores the device identifier; later reads return the saved
            // value, even if the device identifier changes afterwards.
            if (!PlayerPrefs.HasKey("ServerUUID"))
            {
                var uuid = SystemInfo.deviceUniqueIdentifier;
                PlayerPrefs.SetString("ServerUUID", uuid);
            }
            return PlayerPrefs.GetString("ServerUUID");
        }
    }

    public static string ServerUserName
    {
        get { return Facade.Instance.playerData.PlayerName; }
    }

    /// <summary>
    /// For a first-time player, this creates the user record (empty songId) or writes a zero score
    /// for the song under the given mode, and only then runs finish. Otherwise finish runs at once.
    /// Rank queries call it first, so a new player's row exists before the board is read.
    /// </summary>
    public static void AsyncPlayer(string songId, string mode, Action finish)
    {
        // Must be checked before anything reads ServerUUID, because that read stores the key and
        // turns IsNewAdd false for good.
        if (IsNewAdd)
        {
            Debug.Log("update new crown");
            if (string.IsNullOrEmpty(songId))
            {
                // Reading ServerUUID here stores the key, so this branch runs only once per
                // install.
                Self = CreatNewUser(ServerUUID);

                AWSNetManager.Instance.Context.SaveAsync(Self, result =>
                {
                    if (result.Exception != null)
                    {
                        Debug.Log("Save User Fail" + result.Exception);
                        Self = null;
                    }

                    // finish runs whether or not the save succeeded; on failure Self is already
                    // null, so InitUser will retry later.
                    if (finish != null)
                    {
                        finish();
                    }
                });
            }
            else
            {
                if (mode == "normal")
                {
                    // SaveTopScore reads ServerUUID through InitUser, which also marks the player
                    // as no longer new.
                    SaveTopScore(songId, 0, finish);
                }
                else
                {
                    SaveEndlessTopScore(songId, 0, finish);
                }
            }

        }
        else
        {
            if (finish != null)
            {
                finish();
            }
        }
    }

    public static bool IsNewAdd
    {
        get
        {
            // Stays true until ServerUUID is first read, not until a server write succeeds.
            return !PlayerPrefs.HasKey("ServerUUID");
        }
    }

    public static DateTime DateTimeNow
    {
        get { return DateTime.Now; }
    }

    /// <summary>
    /// Builds a profile from local data and does not save it. The crown total comes from Facade.
    /// UnityEngine.Random.Range with ints excludes the maximum, so the head sprite suffix is 0
    /// through 6. Both timestamps use the same local clock.
    /// </summary>
    private static User CreatNewUser(string deviceId)
    {
        var ret = new User
        {
            UserId = deviceId,
            Crown = Facade.Instance.GetAllCrown(),
            GameTitle = "dotnbeat",
            NickName = ServerUserName,
            UserHead = "spr_player_" + UnityEngine.Random.Range(0, 7),
            CreateDateTime = DateTimeNow,
            LastLoginDateTime = DateTimeNow

        };
        return ret;
    }
    /// <summary>
    /// Loads the user by hash key uuid and range key "dotnbeat", or creates and saves one if the
    /// load fails or finds nothing. finish is invoked without a null check, so callers must pass
    /// one. It receives null only when creating the record fails to save.
    /// </summary>
    public static void InitUser(string uuid, System.Action<User> finish)
    {
        // A cached Self skips the network entirely, so later changes on the server are not picked
        // up during this session.
        if (Self == null)
        {
            AWSNetManager.Instance.Context.LoadAsync<User>(uuid, "dotnbeat", result =>
            {
                if (result.Exception == null && result.Result != null)
                {
                    Self = result.Result;

                    finish(Self);
                }
                else
                {
                    // A failed load is treated the same as a missing record, so a network error
                    // also leads to a new profile being written.
                    Self = CreatNewUser(uuid);
                    AWSNetManager.Instance.Context.SaveAsync(Self, (res) =>
                    {
                        if (res.Exception != null)
                        {
                            Debug.Log("Save User Fail" + res.Exception);
                            Self = null;
                        }
                        finish(Self);
                    });
                }
            });
        }
        else
        {
            finish(Self);
        }
    }

    /// <summary>
    /// Writes a normal-mode score record for songId, copying name, region and head from the profile
    /// so the leaderboard can show them without loading users. finish runs on every path, including
    /// when no user is available.
    /// </summary>
    public static void SaveTopScore(string songId, int score, Action finish = null)
    {
        InitUser(ServerUUID, (user) =>
        {
            if (user != null)
            {
                // The record is written as given, with no comparison against a stored score.
                var saveScore = new NormalScore();
                saveScore.SongId = songId;
                saveScore.UserId = user.UserId;
                saveScore.TopScore = score;
                saveScore.TopScoreDateTime = DateTimeNow;
                saveScore.NickName = user.NickName;
                saveScore.RegionName = user.RegionName;
                saveScore.UserHead = user.UserHead;
                AWSNetManager.Instance.Context.SaveAsync(saveScore, (res) =>
                {
                    if (res.Exception != null)
                    {
                        Debug.Log("Update Normal Score Fail " + res.Exception);
                    }
                    else
                    {
                        Debug.Log("Save Normal Success");
                        SelfNormalScore = saveScore;
                    }
                    if (finish != null)
                    {
                        finish();
                    }
                });
            }
            else if (finish != null)
            {
                finish();
            }
        });

    }


    /// <summary>
    /// Same flow as SaveTopScore for the endless table. finish runs on every path, and
    /// SelfEndlessScore changes only on success.
    /// </summary>
    public static void SaveEndlessTopScore(string songId, int score, Action finish = null)
    {
        InitUser(ServerUUID, (user) =>
        {
            if (user != null)
            {
                var saveScore = new EndlessScore();
                saveScore.UserId = user.UserId;
                saveScore.SongId = songId;
                saveScore.TopScore = score;
                saveScore.NickName = user.NickName;
                saveScore.RegionName = user.RegionName;
                saveScore.UserHead = user.UserHead;
                saveScore.TopScoreDateTime = DateTimeNow;
                AWSNetManager.Instance.Context.SaveAsync(saveScore, (res) =>
                {
                    if (res.Exception != null)
                    {
                        Debug.Log("Save User Fail" + res.Exception);
                        if (finish != null)
                        {
                            finish();
                        }
                        return;
                    }

                    Debug.Log("Save Endless Success");
                    SelfEndlessScore = saveScore;

                    if (finish != null)
                    {
                        finish();
                    }
                });
            }
            else if (finish != null)
            {
                finish();
            }
        });

    }

    /// <summary>
    /// Changes the cached profile in place before saving, so if the save fails, Self keeps the new
    /// crown count and login time anyway. There is no completion callback.
    /// </summary>
    public static void SaveCrown(int num)
    {
        InitUser(ServerUUID, (user) =>
        {
            if (user != null)
            {
                user.Crown = num;
                user.LastLoginDateTime = DateTimeNow;
                AWSNetManager.Instance.Context.SaveAsync(user, (res) =>
                {
                    if (res.Exception != null)
                    {
                        Debug.Log("Save User Fail" + res.Exception);
                    }
                    else
                    {
                        Debug.Log("Save Crown Num Success");
                    }
                });
            }
        });

    }

    /// <summary>
    /// Returns a two-element list, [start, end], as UTC-style ISO strings for a BETWEEN filter on
    /// TopScoreDateTime. end is always the current UTC time. dayType 0 starts at local midnight
    /// today, dayType 1 at local midnight of the latest Sunday, and any other value at a fixed
    /// early date.
    /// </summary>
    public static List<string> GetDayTimeBy(int dayType)
    {
        var retList = new List<string>();

        var end = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        // This fallback start date is formatted without UTC conversion, so the trailing Z is only
        // a literal character in the format string.
        var start = new DateTime(2018, 1, 1).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        if (dayType == 0)
        {
            // 获取今天初始时间 
            start = DateTime.Today.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
        else if (dayType == 1)
        {
            // 获取这周的初始时间
            var index = (int) DateTime.Now.DayOfWeek;
            // DayOfWeek counts from Sunday = 0. On a Wednesday, index is 3, and subtracting 3 days
            // from today lands on Sunday's midnight.
            start = DateTime.Today.Subtract(new TimeSpan(index, 0, 0, 0)).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
        retList.Add(start);
        retList.Add(end);

        return retList;
    }



    /// <summary>
    /// Registers a first-time player first, then queries from StoredLastKeyEvaluated rather than
    /// from the top, so results depend on where the previous rank query stopped. finish receives
    /// each page as it arrives, not an accumulated list.
    /// </summary>
    public static void RequestNormalRank(string songId, int dayType, Action<List<NormalScore>, bool> finish, int num, int limit = 10, bool today = false)
    {
        AsyncPlayer(songId, "normal", () =>
        {
            var retList = new List<NormalScore>(); 
            _RequestNormalRank(songId, dayType, (data, ret) =>
                {
                    retList.AddRange(data);
                    finish(data, ret);
                }, StoredLastKeyEvaluated, num, limit, today);

        });

    }


    /// <summary>
    /// Reads the song's index in descending score order, keeping only scores above num - 100. For
    /// example, num 500 gives TopScore &gt; 400. After each page it reports (items, isLast) and, if
    /// more remain, fetches the next page itself, so finish fires once per page.
    /// </summary>
    public static void _RequestNormalRank(string songId, int dayType, Action<List<NormalScore>, bool> finish, Dictionary<string, AttributeValue> lastKeyEvaluated, int num, int limit = 50, bool today = false)
    {
        var retList = new List<NormalScore>();

        var timeList = GetDayTimeBy(dayType);
        var end = timeList[1];
        var start = timeList[0];
        // The date filter runs after DynamoDB reads up to Limit items, so a page can hold fewer
        // than limit entries, or none, while more pages remain.
        var request = new QueryRequest
        {
            TableName = "NormalScore",
            Limit = limit,
            IndexName = "SongId-TopScore-index",
            ExclusiveStartKey = lastKeyEvaluated,
            ScanIndexForward = false,
            KeyConditions = new Dictionary<string, Condition>
            {
                { "SongId", new Condition() { ComparisonOperator = ComparisonOperator.EQ.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { S = songId } }) } },
                { "TopScore", new Condition() { ComparisonOperator = ComparisonOperator.GT.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { N = (num - 100) + "" } }) } },
            },
            QueryFilter = new Dictionary<string, Condition> { { "TopScoreDateTime", new Condition() { ComparisonOperator = ComparisonOperator.BETWEEN.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { S = start }, new AttributeValue() { S = end } }) }} }
        };

        var req = request;

        AWSNetManager.Instance.Client.QueryAsync(req, result =>
        {
            if (result.Exception != null)
            {
                Debug.Log("Exception " + result.Exception);
                if (finish != null)
                {
                    // On error, finish gets an empty list flagged as last, which ends paging for
                    // the caller.
                    finish(retList, true);
                }
                return;
            }

            foreach (var item in result.Response.Items)
            {
                var score = new NormalScore();
                score.DoParse(item);
                retList.Add(score);
            }

            lastKeyEvaluated = result.Response.LastEvaluatedKey;
            // Shared with the other rank queries; after the final page this is null or empty, so
            // the next request starts from the top again.
            StoredLastKeyEvaluated = lastKeyEvaluated;
                if (finish != null)
                {
                    finish(retList, lastKeyEvaluated == null || lastKeyEvaluated.Count <= 0);
                }
            if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
            {
                // The recursion ends only when DynamoDB returns no continuation key, so one call
                // reads the whole qualifying range.
                _RequestNormalRank(songId, dayType, finish, result.Response.LastEvaluatedKey, num, limit, today);
            }
        });
    }



    /// <summary>
    /// Endless-mode counterpart of RequestNormalRank; it also registers a first-time player with a
    /// zero endless score before querying.
    /// </summary>
    public static void RequestEndlessRank(string songId, int dayType, Action<List<EndlessScore>, bool> finish, int num, int limit = 10, bool today = false)
    {
        AsyncPlayer(songId, "endless", () =>
        {

            var retList = new List<EndlessScore>();

            _RequestEndlessRank(songId, dayType, (data, ret) =>
            {
                retList.AddRange(data);
                finish(data, ret);
            }, StoredLastKeyEvaluated, num, limit, today);
        });
    }

    /// <summary>
    /// Continuation key shared by normal, endless and crown queries. A key left by one table's
    /// query is passed as the start key to the next query, whichever query that is.
    /// </summary>
    public static Dictionary<string, AttributeValue> StoredLastKeyEvaluated;
    /// <summary>
    /// Same paging and filtering as _RequestNormalRank, applied to the EndlessScore table.
    /// </summary>
    public static void _RequestEndlessRank(string songId, int dayType, Action<List<EndlessScore>, bool> finish, Dictionary<string, AttributeValue> lastKeyEvaluated, int num, int limit = 50, bool today = false)
    {
        var retList = new List<EndlessScore>();

        var timeList = GetDayTimeBy(dayType);
        var end = timeList[1];
        var start = timeList[0];
        var request = new QueryRequest
        {
            TableName = "EndlessScore",
            Limit = limit,
            IndexName = "SongId-TopScore-index",
            ExclusiveStartKey = lastKeyEvaluated,
            ScanIndexForward = false,
            KeyConditions = new Dictionary<string, Condition>
            {
                { "SongId", new Condition() { ComparisonOperator = ComparisonOperator.EQ.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { S = songId } }) } },
                { "TopScore", new Condition() { ComparisonOperator = ComparisonOperator.GT.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { N = (num - 100) + "" } }) } },
            },
            QueryFilter = new Dictionary<string, Condition> { { "TopScoreDateTime", new Condition() { ComparisonOperator = ComparisonOperator.BETWEEN.ToString(), AttributeValueList = new List<AttributeValue>(new AttributeValue[] { new AttributeValue() { S = start }, new AttributeValue() { S = end } }) }} }
        };

        var req = request;
        Debug.Log("Query Request Endless Score ");

        AWSNetManager.Instance.Client.QueryAsync(req, result =>
        {
            if (result.Exception != null)
            {
                Debug.Log("Exception " + result.Exception);
                if (finish != null)
                {
                    finish(retList, true);
                }
                return;
            }

            foreach (var item in result.Response.Items)
            {
                var score = new EndlessScore();
                score.DoParse(item);
                retList.Add(score);
            }
	        lastKeyEvaluated = result.Response.LastEvaluatedKey;
            StoredLastKeyEvaluated = lastKeyEvaluated;
            if (finish != null)
            {
                finish(retList, lastKeyEvaluated == null || lastKeyEvaluated.Count <= 0);
            }
            if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
            {
                _RequestEndlessRank(songId, dayType, finish, result.Response.LastEvaluatedKey, num, limit, today);
            }

        });
    }




    /// <summary>
    /// Crown leaderboard entry point; the empty songId makes AsyncPlayer create the user record for
    /// a first-time player, with no score write.
    /// </summary>
    public static void RequestCrownRank(int dayType, bool isPaged, Action<List<User>, bool> finish, int num, int limit = 10, bool today = false)
    {
        AsyncPlayer("", "", () =>
        {
            var retList = new List<User>();
            _RequestCrownRank(dayType, isPaged, (data, ret) =>
            {
                retList.AddRange(data);
                finish(data, ret);
            }, StoredLastKeyEvaluated, num, limit, today);


        });

    }

    /// <summary>
    /// Queries users of this game by descending crown count. With isPaged, only one page is fetched
    /// and reported as last, while StoredLastKeyEvaluated keeps the next key so the following call
    /// continues from it. Without isPaged, it recurses through every page like the score queries.
    /// </summary>
    public static void _RequestCrownRank(int dayType, bool isPaged, Action<List<User>, bool> finish, Dictionary<string, AttributeValue> lastKeyEvaluated, int num, int limit = 50, bool today = false)
    {
        var retList = new List<User>();

        // Clamps the lower bound at zero: num 250 gives Crown > 150, and num 50 gives Crown > 0.
        var tmpNum = (num >= 100 ? num - 100 : 0);

		var request = new QueryRequest
		{
			TableName = "Users",
			Limit = limit,
			IndexName = "GameTitle-Crown-index",
			ExclusiveStartKey = lastKeyEvaluated,
			ScanIndexForward = false,
			KeyConditions = new Dictionary<string, Condition>
			{
				{
                    "GameTitle", new Condition()
                    {
                        ComparisonOperator = ComparisonOperator.EQ.ToString(),
                        AttributeValueList = new List<AttributeValue>(new AttributeValue[] {
                            new AttributeValue() {S = "dotnbeat"}
                        })
                    }
                },
                {
                    "Crown", new Condition()
                    {
                        ComparisonOperator = ComparisonOperator.GT.ToString(),
                        AttributeValueList = new List<AttributeValue>(new AttributeValue[] { 
                            new AttributeValue()
                                {N = tmpNum+""}
                        })
                    }
                },

            }
		};

        var req = request;
        Debug.Log("Query Request Crown Score ");

        AWSNetManager.Instance.Client.QueryAsync(req, result =>
        {
            if (result.Exception != null)
            {
                Debug.Log("Exception " + result.Exception);
                if (finish != null)
                {
                    finish(retList, true);
                }
                return;
            }
            Debug.Log("Request Count  == " + result.Response.Items.Count);

            retList.Clear();

            foreach (var item in result.Response.Items)
            {
                var user = new User();
                user.DoParse(item);
                retList.Add(user);
            }
            lastKeyEvaluated = result.Response.LastEvaluatedKey;
            StoredLastKeyEvaluated = lastKeyEvaluated;


            if (finish != null)
            {
                // isPaged forces the last-page flag, so the caller stops waiting even when more
                // data exists.
                finish(retList, isPaged || lastKeyEvaluated == null || lastKeyEvaluated.Count <= 0);
            }
            if (!isPaged && lastKeyEvaluated != null)
            {
                if (lastKeyEvaluated.Count > 0)
                {
                    _RequestCrownRank(dayType, isPaged, finish, result.Response.LastEvaluatedKey, num, limit, today);

                }
            }  
        });
    }

    /// <summary>
    /// Runs one unpaged query in ascending crown order, limited to users with more than 5 crowns.
    /// It does not call AsyncPlayer and does not touch StoredLastKeyEvaluated. finish receives an
    /// empty list on error.
    /// </summary>
    public static void RequestSelfCrownRank(int dayType, Action<List<User>> finish, int limit = 10, bool today = false)
    {
        var retList = new List<User>();

        QueryRequest request = new QueryRequest
        {
            TableName = "Users",
            IndexName = "GameTitle-Crown-index",
            ExclusiveStartKey = null,
            ScanIndexForward = true,
            Limit = limit,
            ReturnConsumedCapacity = "TOTAL",
            KeyConditions = new Dictionary<string, Condition>
            {
                {
                    "GameTitle", new Condition()
                    {
                        ComparisonOperator = ComparisonOperator.EQ.ToString(),
                        AttributeValueList = new List<AttributeValue>(new AttributeValue[]
                        {
                            new AttributeValue()
                            {
                                S = "dotnbeat"
                            }
                        })
                    }
                },
                {
                    "Crown", new Condition()
                    {
                        ComparisonOperator = ComparisonOperator.GT.ToString(),
                        AttributeValueList = new List<AttributeValue>(new AttributeValue[]
                        {
                            new AttributeValue()
                            {
                                N = 5+""
                            }
                        })
                    }
                }
            }
        };

        QueryRequest req = request;

        AWSNetManager.Instance.Client.QueryAsync(req, result =>
        {

            if (result.Exception != null)
            {
                Debug.Log("Exception " + result.Exception);
                if (finish != null)
                {
                    finish(retList);
                }
                return;
            }
            Debug.Log("Crown Response Last Key: " + result.Response.LastEvaluatedKey);
            PrintItem(result.Response.LastEvaluatedKey);
            Debug.Log("Crown Response Capacat " + result.Response.ConsumedCapacity.CapacityUnits);
            Debug.Log("Crown Response ScannedCount : " + result.Response.ScannedCount);
            Debug.Log("Crown Response Count : " + result.Response.Items.Count + "  ContentLength : " + result.Response.ContentLength);
            // Only this single page is returned, so at most limit users, lowest crowns first.
            foreach (var item in result.Response.Items)
            {
                var user = new User();
                user.DoParse(item);
                retList.Add(user);
            }

            if (finish != null)
            {
                finish(retList);
            }

        });


    }

    //Helper method to display results in the console.
    private static void PrintItem(Dictionary<string, AttributeValue> attributeList)
    {
        // Builds one log entry listing each attribute's name with whichever of its S, N, SS or NS
        // values are set; other value types are left out.
        string output = "Item:/n";
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;
            string attrValue = "\n" + attributeName + " " +
                (value.S == null ? "" : "S=[" + value.S + "]") +
                (value.N == null ? "" : "N=[" + value.N + "]") +
                (value.SS == null ? "" : "SS=[" + string.Join(",", value.SS.ToArray()) + "]") +
                (value.NS == null ? "" : "NS=[" + string.Join(",", value.NS.ToArray()) + "]");
            output += string.Format("key {0} == {1}", attributeName, attrValue);
        }
        Debug.Log(output);
    }
}
