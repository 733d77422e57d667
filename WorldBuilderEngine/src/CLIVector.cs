using System;


class CLIVector<T>
{
	/*	================================================= */
	/*	Constructor and Destructor														 	*/
	/*	================================================= */

	/*	Constructor()																		*/

	public CLIVector(uint uiReserveSize)
	{
		m_uiSize = 0;
		// With a reserve of 0, the first PushBack grows the array to 2.
		m_pmaData = new T[uiReserveSize];

	}//	Constructor()

	/*	================================================= */
	/*	Public methods																 	*/
	/*	================================================= */

	/*	int Count																		*/
	public int Count
    {
	    get
	    { 
		    return (int)m_uiSize;
	    }//	get()
    }//	int size

	/*	PushBack()																		*/
    public void PushBack(T item)
    {
        // enlarge array if neccesary
        if (m_uiSize + 1 >= m_pmaData.Length)
        {
            T[] kOld = m_pmaData;
            
            // Doubling keeps pushes amortized constant; Max(...,2) covers an empty array.
            m_pmaData = new T[Math.Max(kOld.Length << 1, 2)];

            for(int i = 0;i < kOld.Length;++i)
            {
                m_pmaData[i] = kOld[i];
            }//for()
        }//if()

        m_pmaData[m_uiSize] = item;

        ++m_uiSize;
    }//	PushBack()

	/*	PopBack()																		*/
    public T PopBack()
    {
        // decrease the size and return the last element ( this will cause an exception on error )

        return m_pmaData[--m_uiSize];
    }//	PopBack()

	/*	T op_Subscript()																*/
    public T this[int iIndex]
    {
        get
        {
            // Indexes the backing array, so slots at or past Count but within capacity return
            // stale or default values without error.
            return m_pmaData[iIndex];
        }//	get()
    }//	T op_Subscript()

	/* 	================================================= */
	/*	Private methods																 	*/
	/*	================================================= */

	/*	Attributes																		*/
    private uint m_uiSize;
    private T[]  m_pmaData;

}//	class CLIVector
