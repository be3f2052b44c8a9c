/*
 * Fixed-capacity ring buffer where Push writes at tail and Pop reads from head. When the buffer is
 * full, Push overwrites the oldest item by moving head along with tail. The indexer, FrontValue
 * and TailValue read relative to head and tail without removing anything.
 */
using System.Text;

public class CircleQueue<T> {

	private T[] data;
	// head index
	private int head;
	// tail index, next inserted data should store at tail index
	private int tail;
    // how much data in queue
	private int size; 

	public CircleQueue(int cap) {
        data = new T[cap];
		head = 0;
		tail = 0;
		size = 0;
    }

	public int Count {
		get { return size; }
	}

	public void Push(T val) {
		data[tail] = val;
		tail = NextIndex(tail);
		// With capacity 3 holding a,b,c (head 0, tail 0), Push(d) writes slot 0 and tail becomes
		// 1. Head follows to 1, so the order is b,c,d and size stays 3.
		if (size == data.Length) {
			head = tail;
		} else {
			size++;
		}
	}

    public bool Pop(out T val) {
		val = default(T);
		if (size == 0) {
			return false;
		}
        val = data[head];
		data[head] = default(T);
	    head = NextIndex(head);
		size--;
		return true;
    }
    /// <summary>
    /// Returns default(T) when the queue is empty.
    /// </summary>
    public T Pop() {
        T val;
        Pop(out val);
        return val;
    }

	private int NextIndex(int idx) {
		if (idx + 1 >= data.Length) {
			return 0;
		}
		return idx + 1;
	}

    private int PrevIndex(int idx) {
        if (idx == 0) {
            return data.Length - 1;
        }
        return idx = idx - 1;
    }

    public T this[int idx] {
        // Wraps modulo the capacity, so index 0 is the front item.
        get { return data[(head + idx) % data.Length]; }
    }


    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append(base.ToString());
        builder.Append("{ ");
        for (int i = 0; i < data.Length; i++) {
            if (i != 0) {
                builder.Append(", ");
            }
            T val = data[i];
            builder.Append(val);
        }
        builder.Append(" }");
        return builder.ToString();
    }

    public T TailValue {
        get {
            if (size == 0) {
                return default(T);
            }
            return data[PrevIndex(tail)];
        }
    }

    public T FrontValue {
        get {
            if (size == 0) {
                return default(T);
            }
            return data[head];
        }
    }

}
