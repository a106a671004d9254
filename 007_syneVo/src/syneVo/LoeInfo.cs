/*
 * Plain data record with a level, table id, table title and an SQL text.
 */
namespace syneVo
{
    public class LoeInfo
    {
        public int Stufe;
        public string TabId;
        public string TabTitel;
        public string SQL;
    }
}
