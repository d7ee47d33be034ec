/*
 * Singleton that sets up the AWS SDK for Unity in Awake and then builds DynamoDB access lazily.
 * Credentials creates Cognito temporary credentials from IdentityPoolId and CognitoPoolRegion,
 * Client builds a DynamoDB client from them, and Context wraps that client. Each is created on
 * first access, so the pool id and region fields must be set before anything reads Client or
 * Context. With IsDebug on, OnGUI draws buttons that save a fixed endless score or seed random
 * test players through GameState.
 */
using UnityEngine;
using Amazon;
using Amazon.DynamoDBv2;
using System.Collections;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;

public class AWSNetManager : MonoSingleton<AWSNetManager>
{
    #region 懒加载与唤醒
    /// <summary>
    /// Static, so one client is shared by every instance and outlives the instance that created it.
    /// </summary>
    static IAmazonDynamoDB _ddbClient;
    AWSCredentials _credentials;
    DynamoDBContext _context;

    // 与DynamoDB连接的唤醒
    void Awake()
    {
        // 初始化Amazon类库
        UnityInitializer.AttachToGameObject(this.gameObject);
        // Runs before any SDK call, so requests go through UnityWebRequest.
        AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest; //使用Unity 的Http模块进行通信
        // 初始化游戏状态中的DynamoDBEntry
        GameState.InitRegister();
    }

    #endregion

    #region 域名
    // CognitoPool的链接域名
    public string IdentityPoolId = "PLEASE FILL IN";
    /// <summary>
    /// Parsed from the string field on every access, but it is read only when Credentials is first
    /// built.
    /// </summary>
    RegionEndpoint _CognitoPoolRegion { get { return RegionEndpoint.GetBySystemName(CognitoPoolRegion); } }
    public string CognitoPoolRegion = RegionEndpoint.CNNorth1.SystemName;
    // DynamoDB链接的域名
    RegionEndpoint _DynamoRegion { get { return RegionEndpoint.GetBySystemName(DynamoRegion); } }
    public string DynamoRegion = RegionEndpoint.CNNorth1.SystemName;
    #endregion

    #region 属性
    /// CognitoPool的Credentials FYI:临时令牌的获取
    AWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
                _credentials = new CognitoAWSCredentials(IdentityPoolId, _CognitoPoolRegion);
            return _credentials;
        }
    }

    /// DynamoDB的Client FYI:直接对DynamoDB的表结构进行操作
    public IAmazonDynamoDB Client
    {
        get
        {
            if (_ddbClient == null)
            {
                // Uses the region at first access; later region changes do not affect the cached
                // client.
                _ddbClient = new AmazonDynamoDBClient(Credentials, _DynamoRegion);
            }
            return _ddbClient;
        }
    }


    /// DynamoDB的Context FYI:对于定义的表结构得到一个表的数据的实例
    public DynamoDBContext Context
    {
        get
        {
            if (_context == null)
                _context = new DynamoDBContext(Client);
            return _context;
        }
    }
    #endregion

    #region Debug

    // 伪造假数据
    IEnumerator CreateTestPlayer(int num)
    {
        // 插入假玩家信息
        for (int i = 0; i < num; i++)
        {
            // Waits one frame per player so seeding is spread over frames; Self is cleared before
            // each InitUser login.
            yield return null;
            // 登录获取玩家UUID
            string uuid = GameState.UUID;
            // 登录
            GameState.Self = null;
            GameState.InitUser(uuid, (user) =>
            {
                if (user != null)
                {
                    Debug.Log(string.Format("Save User {0}", user.UserId));
                    for (int j = 0; j < 10; j++)
                    {
                        // Integer Random.Range excludes the max, so difficulty keys are only
                        // "10000" or "10001", tracks 0 to 999 and scores 100 to 99999; each user
                        // gets ten rounds of writes.
                        string DifficultyIndex = (UnityEngine.Random.Range(10000, 10002)).ToString();
                        int TrackIndex = UnityEngine.Random.Range(0, 1000);
                        GameState.SaveTopScore(DifficultyIndex, UnityEngine.Random.Range(100, 100000));
                        GameState.SaveEndlessTopScore(DifficultyIndex, UnityEngine.Random.Range(100, 100000));
                        GameState.SaveCrown(TrackIndex);
                    }
                }
                else
                {
                    Debug.Log("Save User Failure");
                }
            });
        }
    }
    public bool IsDebug = true;

    [ExecuteInEditMode]
    void OnGUI()
    {
        if (IsDebug)
        {
            GUILayout.Space(20);
            GUILayout.Label("Enter Player");

            if (GUILayout.Button("SaveData", GUILayout.MinHeight(40), GUILayout.Width(Screen.width * 0.6f)))
            {
                // Writes one fixed endless score for key "10001".
                GameState.SaveEndlessTopScore("10001", 2000);
            }

            GUILayout.Button("LoadData", GUILayout.MinHeight(40), GUILayout.Width(Screen.width * 0.6f));

            if (GUILayout.Button("CreateTable", GUILayout.MinHeight(40), GUILayout.Width(Screen.width * 0.6f)))
            {
                // Seeds 10000 test players through CreateTestPlayer, one per frame.
                StartCoroutine(CreateTestPlayer(10000));
            }
        }
    }
    #endregion
}
