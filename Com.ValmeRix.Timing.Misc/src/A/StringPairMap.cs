/*
 * Fixes both type arguments of FO to string and adds no members.
 */
namespace A
{
    public class StringPairMap : FO<string, string>
    {
        public StringPairMap()
        {
            
        }
    }
}
