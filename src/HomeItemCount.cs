/*
 * Counts home items per HomeColor and converts to and from text of the form
 * "name,count|name,count", where each name is the enum's ToString text.
 */
using System.Collections.Generic;

public class HomeItemCount
{

    private Dictionary<HomeColor, int> m_data = new Dictionary<HomeColor, int>();


    public HomeItemCount(string str)
    {

        // Empty segments are dropped, so an empty string gives no counts. A segment without a
        // comma or a count that is not a number throws, and a repeated colour is summed through
        // Add.
        string[] arry = str.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string item in arry)
        {
            string[] array = item.Split(',');
            HomeColor type = CCTool.GetEnmu<HomeColor>(array[0]);
            int count = int.Parse(array[1]);
            Add(type, count);
        }


    }


    public HomeItemCount()
    {

    }

    /// <summary>
    /// Adds num to the colour's count, starting from 0; a negative num can push the count below
    /// zero.
    /// </summary>
    public void Add(HomeColor color, int num)
    {
        if (!m_data.ContainsKey(color))
        {
            m_data.Add(color, 0);
        }
        int tempNum = m_data[color];
        tempNum += num;

        m_data[color] = tempNum;
    }

    public void Set(HomeColor color, int count)
    {
        if (!m_data.ContainsKey(color))
        {
            m_data.Add(color, count);
        }
        else
        {
            m_data[color] = count;
        }


    }

    public int Get(HomeColor color)
    {
        if (!m_data.ContainsKey(color))
        {
            return 0;
        }
        return m_data[color];
    }

    public override string ToString()
    {
        string temp = string.Empty;
        foreach (KeyValuePair<HomeColor, int> item in m_data)
        {
            HomeColor key = item.Key;
            int value = item.Value;
            string str1 = key.ToString() + "," + value.ToString() + "|";
            temp += str1;
        }
        if (temp.Length > 0)
        {
            // Drops the trailing '|' so the output splits back cleanly in the string constructor.
            temp = temp.Remove(temp.Length - 1);
        }
        return temp;
    }
}
