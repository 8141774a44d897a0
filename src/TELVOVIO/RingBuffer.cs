// for passing side data
namespace TELVOVIO
{
	/// <summary>
	/// Fixed-size buffer that keeps the most recent items: once it is full, Append overwrites the
	/// oldest item and Count stays at the size.
	/// </summary>
	public class RingBuffer<T>
	{
		private T[] tBuffer;
		private int iNextIn;
		private int tCount;
		private int tSize;

		/// C'tor
		public RingBuffer(int bufferSize)
		{
			tSize = bufferSize;
			tBuffer = new T[tSize];
			Empty();
		}

		public RingBuffer<T> Append(T v)
		{
			tBuffer[iNextIn] = v;
			iNextIn = (iNextIn + 1) % tSize;

			if(tCount < tSize) tCount++;

			return this;
		}

		public int Count
		{
			get{ return tCount; }
		}

		public void Empty()
		{
			iNextIn = 0;
			tCount = 0;
		}

		public T At(int index)
		{
			if(index < 0 || tCount <= index) 
			{
				throw new System.IndexOutOfRangeException();
			}

			// Index 0 is the newest item. Size 3 after appending a, b, c, d holds [d, b, c] with
			// iNextIn 1. At(0) reads slot (1+3-1)%3 = 0, which is d, and At(2) reads slot 1, which
			// is b.
			return tBuffer[(iNextIn + tSize - (++index)) % tSize];
		}

		public T this[int index]
		{
			get { return At(index); }
		}
	}
}
