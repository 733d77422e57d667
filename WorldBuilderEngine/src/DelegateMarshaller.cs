/*	====================================================
	FILENAME:	DelegateMarshaller.cs
	====================================================
	PURPOSE:
	The DelegateMarshaller class associates native objects with managed delegates destined to be their callbacks.
	====================================================
*/

using System;

internal unsafe partial class DelegateMarshaller : IDisposable
{
	//----------	Method bodies

	//	Constructor
	public DelegateMarshaller(uint uiSize)
	{
		m_uiDelegateCount = 0;
		// Holds up to uiSize translator pointers; the array is fixed at this length and starts
		// with none in use.
		m_aDelegates = new DelegateTranslator*[uiSize];

	}//	Constructor

	/*	Register()																			*/

	//	A new translator whose first word is a GCHandle to pmDelegate; the marshaller owns it.
	public DelegateTranslator* Register(Delegate pmDelegate)
	{
		DelegateTranslator* pkTranslator = (DelegateTranslator*)Module1.AllocateMemory((uint)sizeof(nint));
		Module1.AllocDelegateHandle((msclr.DelegateHandle*)pkTranslator, pmDelegate);
		m_aDelegates[m_uiDelegateCount++] = pkTranslator;
		return pkTranslator;

	}//	Register()

	/*	Cleanup()																			*/

	//	Destroys and frees every translator.
	private void Cleanup()
	{
		for(uint ui = 0; ui < m_uiDelegateCount; ++ui)
		{
			Module1.DestroyDelegateTranslator(m_aDelegates[ui], 1);
			m_aDelegates[ui] = null;
		}
		m_uiDelegateCount = 0;

	}//	Cleanup()

	/*	************************************************************************************************ */
	/*	Protected virtual method implementations														 	*/
	/*	************************************************************************************************ */

	/*	virtual Dispose()																				*/

	protected virtual void Dispose(bool disposing)
	{
		// Both branches run Cleanup, so native resources are released whether called from Dispose
		// or from a finalizer path.
		if(disposing)
		{
			Cleanup();
		}
		else
		{
			Cleanup();
		}//	if()

	}//	virtual Dispose()

	public void Dispose()
	{
		Dispose(true);
		// Cleanup has already run, so finalization would only repeat it.
		GC.SuppressFinalize(this);
	}//	Dispose()

	private uint m_uiDelegateCount;
	private DelegateTranslator*[] m_aDelegates;
}//	class DelegateMarshaller
