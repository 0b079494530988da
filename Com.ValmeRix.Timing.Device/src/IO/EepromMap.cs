using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.IO
{
/// <summary>
/// Specifies one block in the array
/// <para>Every block must have a unique ID</para>
/// </summary>
/// <typeparam name="TAddress"></typeparam>
public class EepromMapBlock<TAddress> where TAddress:struct
{

    /// <summary>
    /// Both ends are inclusive, so a block whose start equals its end holds one location.
    /// </summary>
    public TAddress StartAddress;
    public TAddress EndAddress;

    public EepromMapBlock()
    {
       
    }

    /// <summary>
    /// Returns the number of element in the block
    /// </summary>
    public int Count
    {
        get
        {
            // Dynamic dispatch lets the subtraction work for any numeric TAddress; a type without
            // a binary minus fails at run time, not at compile time.
            dynamic end = EndAddress;
            dynamic start = StartAddress;

            // Inclusive count, e.g. 0x80 to 0x9F gives 0x9F - 0x80 + 1 = 32.
            return (int)(end - start + 1);
        }
    }

    public string Description;

    public override string ToString()
    {
        return string.Format("{0} cnt={1} :{2}", this.StartAddress, this.Count, Description);
    }
}

/// <summary>
/// Describes one block in the map
/// </summary>
/// <typeparam name="TAddress">address data type</typeparam>
/// <typeparam name="TBlockID">ID type</typeparam>
public class EepromBlock<TAddress,TBlockID> : EepromMapBlock<TAddress> 
    where TAddress:struct
{
    /// <summary>
    /// Unique ID in the map
    /// </summary>
    public TBlockID ID;

}


/// <summary>
/// Specifies a remapped EEPROM
/// <para>This is commonly used in some chips to overcome the 5,000 write endurance limitation. </para>
/// <para>This class is to describe a remapped EEPROM. </para>
/// <para>For example, after replacement, the replaced EEPROM may look like: </para>
/// <code>
/// NVM#  Block Type       Address Range  #Locations
/// ---------------------------------------------------------
///   0   Primary          0x7F – 0x7F    1
///   1   Primary          0x80 – 0x9F    32
///   2   Spare            0xA7 – 0xA7    1
///   3   Spare            0xA8 – 0xBF    24
///   4   Primary          0xA0 – 0xA6    7
///   5   Primary          0xAF – 0xAF    1
///   6   Spare            0xC7 – 0xC7    1
///   7   Spare            0xC8 – 0xDF    24
///   8   Primary          0xB0 – 0xC6    23
///   9   Primary          0xCF – 0xCF    1
///   10  Spare            0xE7 – 0xE7    1
///   11  Spare            0xE8 – 0xFF    24
///   12  Primary          0xD0 – 0xE6    23
///   13  Primary          0xEF – 0xEF    1
///   14  Spare            0x107 – 0x107  1
///   15  Spare            0x108 – 0x11F  24
///   16  Primary          0xF0 – 0x106   23
///   17  Primary          0x10F – 0x10F  1
/// </code>
/// <para>The primary EEPROM must be defined as follow</para>
/// <code>
///            EepromMap&lt;int, int&gt; map = new EepromMap&lt;int, int&gt;();
///            map.AddViaCount(int id, int StartAddress, int count);
///            map.AddViaCount(1, 0x7F, 1);
///            map.AddViaCount(1, 0x80, 32);
///            map.AddViaCount(1, 0xA0, 7);
///            map.AddViaCount(1, 0xAF, 1);
///            map.AddViaCount(1, 0xB0, 23);
///            map.AddViaCount(1, 0xCF, 1);
///            map.AddViaCount(1, 0xD0, 23);
///            map.AddViaCount(1, 0xEF, 1);
///            map.AddViaCount(1, 0xF0, 23);
///            map.AddViaCount(1, 0x10F, 1);
///            EepromMap&lt;int, int&gt; smap = new EepromMap&lt;int, int&gt;();
///            smap.AddViaCount(1, 0xA7, 1);
///            smap.AddViaCount(1, 0xA8, 24);
///            smap.AddViaCount(1, 0xC7, 1);
///            smap.AddViaCount(1, 0xC8, 24);
///            smap.AddViaCount(1, 0xE7, 1);
///            smap.AddViaCount(1, 0xE8, 24);
///            smap.AddViaCount(1, 0x107, 1);
///            smap.AddViaCount(1, 0x108, 24);
/// </code>
/// </summary>
/// <typeparam name="TAddress">data type for addresses</typeparam>
/// <typeparam name="TBlockID">data type for block IDs</typeparam>
public class EepromMap<TAddress ,TBlockID>   where TAddress : struct
{
    /// <summary>
    /// Nested type that fixes both type arguments, so callers can write EepromMap&lt;int,
    /// int&gt;.EepromBlock.
    /// </summary>
    public class EepromBlock : EepromBlock<TAddress, TBlockID> 
    {

    }

    public class EepromBlockList : List<EepromBlock> { }

    /// <summary> All blocks inside this map </summary>
    public EepromBlockList Blocks { get; private set; }

    private TAddress _StartAddress;

    /// <summary> StartAddress of the first block </summary>
    public TAddress StartAddress { 
        get { return _StartAddress; } 
        private set { _StartAddress = value; }
    }

    private TAddress _EndAddress;

    /// <summary>
    /// EndAddress of the last block
    /// </summary>
    public TAddress EndAddress { 
        get { return _EndAddress; } 
        private set { _EndAddress = value; }
    }

    /// <param name="id">ID of the block to query</param>
    /// <returns>The block with the specified ID</returns>
    public EepromBlock this[TBlockID id] { get { return Search(id); } }


    /// <summary>
    /// Default Constructor
    /// </summary>
    public EepromMap()
    {
        Blocks = new EepromBlockList();
    }


    /// <summary>
    /// Adds a block to the map
    /// <para>This is basically a convenient function that calls Add(EepromBlock) </para>
    /// </summary>
    public void AddViaCount(TBlockID id, TAddress startAddress, int count, string description="")
    {
        dynamic addr = startAddress;

        // The end is inclusive, so count 32 from 0x80 gives end 0x9F; a count of zero gives an end
        // below the start.
        AddViaEndAddress(id, startAddress, addr + count -1 , description);
    }


    /// <summary>
    /// Adds a block to the map
    /// <para>This is basically a convenient function that calls Add(EepromBlock) </para>
    /// </summary>
    public void AddViaEndAddress(TBlockID id, TAddress startAddress, TAddress endAddress, string description="")
    {
        

        EepromBlock block = new EepromBlock()
        {
            ID = id,
            StartAddress = startAddress,
            EndAddress = endAddress,
            Description = description
        };

        Add(block);
    }

    /// <summary>
    /// Add a block
    /// </summary>
    public void Add(EepromBlock block)
    {
        if (Blocks.Count > 0)
        {
            // Blocks must be added in ascending address order; a start equal to or below the
            // previous block's end is rejected, even when it would fit before an earlier block.
            if (Compare(block.StartAddress, Blocks.Last().EndAddress) <= 0)
            {
                throw new Exception("Map must not have overlapped internal");
            }
        }

        // StartAddress is only set by the first block, so it tracks the lowest address as long as
        // ordering holds.
        if (Blocks.Count == 0)
        {
            StartAddress = block.StartAddress;
        }

        // The last block added always has the highest end, so EndAddress simply follows it.
        EndAddress = block.EndAddress;

        Blocks.Add(block);
    }


    private EepromBlock Search(TBlockID id)
    {

        // IDs are not checked for uniqueness on Add; the first matching block wins, and null is
        // returned when none matches.
        return Blocks.Find((block) => { return block.ID.Equals(id); });

    }

    /// <returns>0 or negative if addr1 precedes addr2</returns>
    protected int Compare(TAddress addr1, TAddress addr2)
    {
        // Uses the default comparer, so TAddress must support ordering or the comparison throws at
        // run time.
        return Comparer<TAddress>.Default.Compare(addr1, addr2);
    }
}
}
