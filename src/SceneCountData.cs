/*
 * Per-scene counters stored in GameRecordStateModel under the key "<scene id>_Finish_Status". Add
 * reads the stored count, increments it and writes it back; Get reads it. Access is normally
 * through the lazily created Instance.
 */
using TabTale.Zenmenia;

public class SceneCountData
{
    private static SceneCountData _this;

    public  SceneCountData()
    {
        m_Record = CCTool.GetInstance<GameRecordStateModel>();
    }

    static string meySuffix = "_Finish_Status";

    public GameRecordStateModel m_Record{ get; set; }

    public int Get( GameSceneID pSceneID )
    {
        return m_Record.GetInt( GetKey( pSceneID ) );
    }

    public void Add( GameSceneID pSceneID )
    {
        int count = m_Record.GetInt( GetKey( pSceneID ) );
        // Example: a stored 2 becomes 3 and is written back under the same key.
        count = count + 1;

        m_Record.SetData( GetKey( pSceneID ) , count);

    }

    private string GetKey( GameSceneID pSceneID )
    {
        // Example: GameSceneID.Map gives the key "Map_Finish_Status".
        return  pSceneID.ToString() + meySuffix;
    }

    public static SceneCountData Instance
    {
        get
        {
            // The instance is created on first access. The constructor is public, so other
            // instances can still be made, and each one fetches the record model itself.
            if ( _this == null )
            {
                _this = new SceneCountData();
            }
            return _this;
        }
    }


}
