/*
 * Stores key/value pairs in a Hashtable for lookup by key, and records each key in an ArrayList so
 * that pairs can also be read back by the position in which they were added.
 */
using System;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
	/// <summary>
	/// Hashtable that also keeps the order in which its keys were added.
	/// </summary>
	public class HashedArrayList
	{
		Hashtable   hTable;
        ArrayList   aList;

        public HashedArrayList()
        {
            hTable = new Hashtable() ;
           aList = new ArrayList() ;   
        }

        public void Add(object key, object val)
        {
            // Hashtable.Add throws on a duplicate key before the list is touched, so the list
            // never holds a key twice and Count stays equal to the table size.
            hTable.Add(key,val) ;
            aList.Add(key) ; 
        }


        public int Count
        {
            get
            {
                return (aList.Count) ;
            }
        }

        public object GetKeybyIndex(int index)
        {
            return(aList[index]) ; 
        }

        public object GetValueByKey(object key)
        {
            return(hTable[key]) ;
        }

        public object GetValueByIndex(int index)
        {
			return(hTable[aList[index]]);
        }

        public bool ContainsKey(object key)
        {
            return(hTable.ContainsKey(key)) ; 
        }

	}
}
