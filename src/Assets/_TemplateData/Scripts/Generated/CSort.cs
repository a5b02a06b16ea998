/// <summary>
/// Static helpers that quicksort the rows of a jagged short or int array in place by the value in
/// column scol. fidx is the first row and lidx is one past the last, so isort(data, 0, data.Length,
/// c, 1) sorts all rows ascending. An rval of -1 reverses the order by flipping the sign of each
/// comparison, and whole row arrays are swapped so each row's cells stay together.
/// </summary>
public class CSort
{
	private CSort() {}

	/** 指定した列の値でソートする short[][]→short用 */
	public static void ssort(short[][] data, int fidx, int lidx, int scol, int rval)
	{
		lidx--;		// 引数で使用していた値が含まれていないデータを参照する対策
		if (fidx < lidx) {
			short[] pivot = data[(fidx+lidx)/2];
			short[] temp;
			int top = fidx;
			int last = lidx;
			while (true) {
				while ((((int)data[top][scol]-(int)pivot[scol])*rval) < 0) {
					top++;
				}
				while ((((int)data[last][scol]-(int)pivot[scol])*rval) > 0) {
					last--;
				}
				if (top >= last) {
					break;
				}
				temp = data[top];
				data[top] = data[last];
				data[last] = temp;
				
				top++;
				last--;
			}
			top--;
			last++;
			
			// top+1 and lidx+1 are passed because each call decrements its bound on entry, which
			// lands the recursion on the last row of each part.
			if (fidx < top) {
				ssort(data,fidx,top+1,scol,rval);
			}
			if (last < lidx) {
				ssort(data,last,lidx+1,scol,rval);
			}
		}
	}

	/** 指定した列の値でソートする int[][]→int用 */
	public static void isort(int[][] data, int fidx, int lidx, int scol, int rval)
	{
		lidx--;		// 引数で使用していた値が含まれていないデータを参照する対策
		if (fidx < lidx) {
			int[] pivot = data[(fidx+lidx)/2];
			int[] temp;
			int top = fidx;
			int last = lidx;
			while (true) {
				while (((data[top][scol]-pivot[scol])*rval) < 0) {
					top++;
				}
				while (((data[last][scol]-pivot[scol])*rval) > 0) {
					last--;
				}
				if (top >= last) {
					break;
				}
				temp = data[top];
				data[top] = data[last];
				data[last] = temp;
				
				top++;
				last--;
			}
			top--;
			last++;
			
			if (fidx < top) {
				isort(data,fidx,top+1,scol,rval);
			}
			if (last < lidx) {
				isort(data,last,lidx+1,scol,rval);
			}
		}
	}

} // public class
