/*
 * A string list with separate item data at each index. Items can be added at the end or at an
 * index, removed one at a time or cleared, and NewIndex can be read.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORList
  {
    int ListCount { get; }

    int NewIndex { get; }

    string getList(int index);

    void setList(int index, string List);

    void AddItem(string element);

    void AddItemIndex(string element, int index);

    string getItemData(int index);

    void setItemData(int index, string itemData);

    void RemoveItem(int index);

    void clear();
  }
}
