/*
 * A generic hash map using open addressing with linear probing in a table whose length is always a
 * power of two. A slot whose hash_ is -1 is empty, and stored hashes are masked to be non-negative
 * so they never clash with that marker. add, remove and tryGet all locate keys through exists. The
 * table doubles through expand once every slot is used. Callers walk the items with integer
 * cursors: start from begin, advance with next until the result equals end, and read each item
 * with get.
 */
namespace Peltevex.Utility
{
public class Map<T,U>
{
    private struct Entry
    {
	public int hash_;
	public T key_;
	public U item_;
    }

    public Map(
	)
    {
	this.size_ = 0;
	this.entries_ = new Entry[ 4 ];
	fillEmpty( this.entries_ );
    }
    public Map(
	int capacity
	)
    {
	// Requests below 4 become 4, and others round up to a power of two: 5 gives 8 and 8 stays 8,
	// so the index masks below work.
	capacity = ( 4 > capacity ) ? (4) : pow2( capacity );
	this.size_ = 0;
	this.entries_ = new Entry[ capacity ];
	fillEmpty( this.entries_ );
    }

    public const int MinSize = 4;
    public const int HashMask = 0x7fffffff;

    static private int pow2( int x )
    {
	int n;
	// Doubles n from 1 until it reaches x; for x = 5 it runs 1, 2, 4, 8.
	for( n = 1; n < x ; n <<= 1 );
	return n;
    }

    public void add(
	T key,
	U item
	)
    {
	// A key that is already present is ignored, so the item stored first is kept.
	if( 0 <= exists( key ) ) return;

	// Growth waits until size_ equals the table length, so the probe below can still find a free
	// slot.
	if( entries_.Length <= size_ ) expand();

	int hash = key.GetHashCode() & HashMask;
	int mask = entries_.Length - 1;
	// Because the length is a power of two, the mask acts as a modulo: hash 13 in a table of 8
	// starts at slot 5.
	int index = hash & mask;
	while( 0 <= entries_[index].hash_ )
	{
	    index = (index + 1) & mask;
	}
	entries_[index].hash_ = hash;
	entries_[index].key_  = key;
	entries_[index].item_ = item;
	++size_;
    }

    public void remove(
	T key
	)
    {
	int iterator = exists( key );
	if( 0 > iterator ) return;

	// Marking the slot empty lets add reuse it, and resetting the key and item drops their
	// references.
	entries_[iterator].hash_ = -1;
	entries_[iterator].key_  = default(T);
	entries_[iterator].item_ = default(U);
	--size_;
    }

    public bool tryGet(
	T key,
	out U item
	)
    {
	item = default(U);
	int iterator = exists( key );
	if( 0 <= iterator )
	{
	    item = entries_[iterator].item_;
	    return true;
	}
	return false;
    }

    /*
     * 探索の準備。
     *
     * @retval アイテムが無い時は -1 。
     */
    public int begin()
    {
	for( int n = 0 ; n < entries_.Length ; ++n )
	{
	    // The first slot whose hash_ is not -1 is the first cursor.
	    if( 0 <= entries_[n].hash_ ) return n;
	}
	return -1;
    }
    /*
     * 次の探索先を返す。
     *
     * @param iterator [in] 探索中の Iterator
     * @retval アイテムが無い時や iterator が不正時は -1 。
     */
    public int next(
	int iterator
	)
    {
	// Scanning resumes just past the given cursor, so each occupied slot is visited once, in slot
	// order.
	for( int n = iterator + 1 ; n < entries_.Length ; ++n )
	{
	    if( 0 <= entries_[n].hash_ ) return n;
	}
	return -1;
    }
    /*
     * 探索の終点。
     *
     * @retval 必ず -1 。
     */
    public int end()
    {
	return -1;
    }
    /*
     * 探索のアイテムを返す。
     *
     * @param iterator [in] 探索中の Iterator
     * @retval 要素が無い時は default(U) 。
     */
    public U get(
	int iterator
	)
    {
	// The cursor must come from begin or next and must not be -1, because it is used as an array
	// index unchecked.
	return entries_[iterator].item_;
    }

    private void expand()
    {
	// Doubling keeps the length a power of two, and entries are placed again under the wider mask.
	Entry[] tmp = new Entry[ entries_.Length * 2 ];
	fillEmpty( tmp );
	int mask = tmp.Length - 1;
	for( int n = 0 ; n < entries_.Length ; ++n )
	{
	    int hash = entries_[n].hash_ & HashMask;
	    int index = hash & mask;
	    while( 0 <= tmp[index].hash_ )
	    {
		index = (index + 1) & mask;
	    }
	    tmp[index] = entries_[n];
	}
	entries_ = tmp;
    }

    private void fillEmpty(
	Entry[] entries
	)
    {
	for( int n = 0 ; n < entries.Length ; ++n )
	{
	    entries[n].hash_ = -1;
	}
    }

    private int exists(
	T key
	)
    {
	int hash = key.GetHashCode() & HashMask;
	int mask = entries_.Length - 1;
	int index = hash & mask;
	// The home slot is checked first, then the scan wraps forward through every other slot; an
	// empty slot does not end the search.
	if( (hash == entries_[index].hash_)
	    && key.Equals( entries_[index].key_ )
	    )
	{
	    return index;
	}

	int prev = (index + 1) & mask;
	while( prev != index )
	{
	    if( (hash == entries_[prev].hash_)
		&& key.Equals( entries_[prev].key_ )
		)
	    {
		return prev;
	    }
	    prev = (prev + 1) & mask;
	}
	return -1;
    }

    private int size_;
    private Entry[] entries_;
}
}
