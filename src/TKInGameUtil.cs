/*
 * Shared helpers for Unity scenes: creating and reparenting GameObjects with reset local
 * transforms, cloning objects, filtering and randomly picking from lists, weighted index
 * selection, clamped array reads, time and number formatting, stopping iTween components, and
 * grouping rows by a field through reflection. Instance helpers are reached through the lazily
 * created ins singleton, and the rest are static. The list helpers return null, 0 or -1 when
 * nothing can be chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Reflection;
using System.Text;

public class TKInGameUtil
{
    public static TKInGameUtil ins
    {
        get
        {
            // The instance is created on first access and kept in _ins for later calls.
            if(_ins == null)
                _ins = new TKInGameUtil();
            return _ins;
        }
    }

	/// <summary>
    /// 해당이름으로 GameObject를 생성한뒤 트랜스폼만 리턴해줌.
    /// 범용으로 자주 사용하기 떄문에 함수로 따로 뺐음.
	/// </summary>
	/// <param name="Name">Name.</param>
	/// <param name="inParent">In parent.</param>
    public static Transform CreateTransform(string inName, Transform inParent)
    {
        return CreateGameObject(inName, inParent).transform;
    }

    /// <summary>
    /// 해당이름으로 GameObject를 생성한뒤 리턴해줌.
    /// 범용으로 자주 사용하기 떄문에 함수로 따로 뺐음.
    /// </summary>
    /// <param name="Name">Name.</param>
    /// <param name="inParent">In parent.</param>
	public static GameObject CreateGameObject(string inName, Transform inParent)
    {
        // In the object initializer the parent is assigned first, so the scale, rotation and
        // position that follow are local to inParent.
        return new GameObject(inName)
        {
            transform =
                {
                    parent = inParent,
                    localScale = Vector3.one,
                    localEulerAngles = Vector3.zero,
                    localPosition = Vector3.zero
                }
        };
    }

    public static void SetGameObjectParent(GameObject inGameObject, Transform inParentObject, bool inIsCopyTransform = false)
    {
        if (inGameObject == null)
            return;

        SetGameObjectParent(inGameObject.transform, inParentObject, inIsCopyTransform);
    }

    public static void SetGameObjectParent(Transform inGameObject, Transform inParentObject, bool inIsCopyTransform = false)
    {
        if (inGameObject == null)
            return;

        // SetParent keeps the world position by default, so with inIsCopyTransform true the object
        // stays where it was in the world; otherwise its local values are reset to identity under
        // the new parent.
        inGameObject.SetParent(inParentObject);
            
        if (!inIsCopyTransform)
        {
            inGameObject.localScale = Vector3.one;
            inGameObject.localEulerAngles = Vector3.zero;
            inGameObject.localPosition = Vector3.zero;
        }
        else
        {
        }
    }

    public GameObject Instantiate(GameObject inGameObject, GameObject inParentObject)
    {
        return Instantiate(inGameObject, inParentObject.transform, false);
    }

    /// <summary>
    /// inIsCopyTransform을 true할 경우, 부모객체 방향성 복사를 아예 하지 않게 되므로 false권장함.
    /// </summary>
    /// <param name="inGameObject"></param>
    /// <param name="inIsCopyTransform"></param>
    /// <param name="inParentObject"></param>
    public GameObject Instantiate(GameObject inGameObject, Transform inParentObject = null, bool inIsCopyTransform = false)
    {
        if (inGameObject == null)
            return null;

        // The clone is created under inParentObject, and its local values are then either reset or
        // copied from the source's local values, not its world values.
        GameObject newGameObj = GameObject.Instantiate(inGameObject, inParentObject) as GameObject;

        if (!inIsCopyTransform)
        {
            newGameObj.transform.localScale = Vector3.one;
            newGameObj.transform.localEulerAngles = Vector3.zero;
            newGameObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            newGameObj.transform.localScale = inGameObject.transform.localScale;
            newGameObj.transform.localEulerAngles = inGameObject.transform.localEulerAngles;
            newGameObj.transform.localPosition = inGameObject.transform.localPosition;
        }
        
        return newGameObj;
    }

    private static TKInGameUtil _ins = null;

    /// <summary>
    /// Key value 여부 선택
    /// </summary>
    public enum HAS_ARRAY_RETURN_TYPE
    {
        KEY = 0,
        VALUE = 1
    }

    public List<string> GetHasStringArray(List<string> inList, string inExceptionString = null)
    {
        List<string> returnObj = null;

        try
        {
            List<string> list = new List<string>();
            // returnObj points at the list before the loop, so if inList is null the logged
            // exception still leaves an empty list to return.
            returnObj = list;

            for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
            {
                string currentValue = inList[loopIndex];

                // Values are compared after trimming but added untrimmed; a null inExceptionString
                // only drops null or empty entries.
                if (string.IsNullOrEmpty(currentValue) || currentValue.Trim().Equals(inExceptionString))
                    continue;

                list.Add(currentValue);
            }
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
        }

        return returnObj;
    }
    public string GetRandomSelectForStringArray(List<string> inList, string inExceptionString = null)
    {
        string returnObj = null;

        if (inList == null || inList.Count == 0)
            return returnObj;

        string selectString = null;

        List<string> list = GetHasStringArray(inList, inExceptionString);
        // With nothing left after filtering, the result stays null.
        if (list != null && list.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            selectString = list[randomIndex];
        }

        returnObj = selectString;

        return returnObj;
    }

    public List<int> GetHasIntArray(List<int> inList, int inExceptionInt = 0, HAS_ARRAY_RETURN_TYPE inReturnType = HAS_ARRAY_RETURN_TYPE.VALUE)
    {
        List<int> returnObj = null;

        try
        {
            List<int> list = new List<int>();
            returnObj = list;

            for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
            {
                int currentValue = inList[loopIndex];

                // With the default inExceptionInt of 0, zeros are dropped: [0, 5, 7] gives [5, 7]
                // as VALUE, or their indices [1, 2] as KEY.
                if (currentValue == inExceptionInt)
                    continue;

                if (inReturnType == HAS_ARRAY_RETURN_TYPE.VALUE)
                {
                    list.Add(currentValue);
                }
                else if (inReturnType == HAS_ARRAY_RETURN_TYPE.KEY)
                {
                    list.Add(loopIndex);
                }
            }
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
        }

        return returnObj;
    }

    public int GetRandomSelectForIntArray(List<int> inList, int inExceptionInt = 0)
    {
        int returnObj = 0;

        if (inList == null || inList.Count == 0)
            return returnObj;

        int selectValue = 0;

        List<int> list = GetHasIntArray(inList, inExceptionInt, HAS_ARRAY_RETURN_TYPE.VALUE);
        // When nothing is left, the result stays 0, which under the default exclusion can never be
        // a picked value.
        if (list == null || list.Count == 0)
        {

        }
        else
        {
            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            selectValue = list[randomIndex];
        }

        returnObj = selectValue;

        return returnObj;
    }
   

    public enum SelectKeyNameForIntArrayType
    {
        SELECT,
        EXCEPTION
    }
    public int GetRandomSelectKeyNameForIntArray(List<int> inList, int inNo = 1, SelectKeyNameForIntArrayType inTypeName = SelectKeyNameForIntArrayType.EXCEPTION)
    {
        // Returns an index, not a value, or -1 when no entry qualifies.
        int keyname = -1;

        if (inList == null || inList.Count == 0)
        {

        }
        else
        {
            List<int> indexList = new List<int>();

            for (int i = 0; i < inList.Count; i++)
            {
                int no = inList[i];

                // SELECT keeps indices whose value equals inNo, and EXCEPTION keeps those that
                // differ: for [1, 2, 1] with inNo 1, EXCEPTION gives index 1 and SELECT gives 0 or
                // 2.
                if (inTypeName == SelectKeyNameForIntArrayType.SELECT)
                {
                    if (inNo == no)
                        indexList.Add(i);
                }
                else if (inTypeName == SelectKeyNameForIntArrayType.EXCEPTION)
                {
                    if (inNo != no)
                        indexList.Add(i);
                }
            }

            if (indexList.Count > 0)
            {
                keyname = indexList[UnityEngine.Random.Range(0, indexList.Count)];
            }
        }

        return keyname;
    }

    /// <summary>
    /// 프로브레이 처럼 퍼센트 단위로 찍히는 인덱스 구간을 구하기.
    /// 포인트로 나타내므로 전체 포인트 계산함.
    /// </summary>
    /// <param name="inList"></param>
    /// <returns></returns>
    public int GetRandomPercentKeyNameForIntArray(List<int> inList)
    {

        // -1 marks a null or empty list.
        int keyname = -1;

        if (inList == null || inList.Count == 0)
        {

        }
        else
        {

            if (inList.Count == 1)
            {
                // A single entry is chosen whatever its weight, even zero or negative.
                keyname = 0;
            }
            else
            {

                int totalPoint = 0;
                for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
                {
                    // Zero and negative weights add nothing, so the loop below can never pick
                    // them.
                    if (inList[loopIndex] > 0)
                        totalPoint += inList[loopIndex];
                }

                if (totalPoint <= 0)
                {
                    // When no weight is positive, every index is equally likely.
                    keyname = UnityEngine.Random.Range(0, inList.Count);
                }
                else
                {
                    // Range over integers excludes the upper bound, so this draws 0 to totalPoint - 1.
                    // Example: weights 1 and 3 give draws 0 to 3; 0 picks index 0, 1 to 3 pick
                    // index 1.
                    int randomPoint = UnityEngine.Random.Range(0, totalPoint);
                    int applyPoint = 0;
                    for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
                    {
                        if (inList[loopIndex] > 0)
                        {
                            applyPoint += inList[loopIndex];

                            if (randomPoint < applyPoint)
                            {
                                keyname = loopIndex;
                                break;
                            }
                        }
                    }
                }


            }
        }

        return keyname;
    }

    /// <summary>
    /// 프로브레이 처럼 퍼센트 단위로 찍히는 인덱스 구간을 구하기.
    /// 포인트로 나타내므로 전체 포인트 계산함.
    /// </summary>
    /// <param name="inList"></param>
    /// <returns></returns>
    public int GetRandomPercentKeyNameForFloatArray(List<float> inList)
    {

        int keyname = -1;

        if (inList == null || inList.Count == 0)
        {

        }
        else
        {

            if (inList.Count == 1)
            {
                keyname = 0;
            }
            else
            {

                float totalPoint = 0.0f;
                for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
                {
                    if (inList[loopIndex] > 0.0f)
                        totalPoint += inList[loopIndex];
                }

                if (totalPoint <= 0)
                {
                    keyname = UnityEngine.Random.Range(0, inList.Count);
                }
                else
                {
                    // The float overload of Range can return totalPoint itself, so the test below
                    // uses <=. For example, weights 1.0 and 3.0 give draws from 0 to 4, and any
                    // draw up to 1 picks index 0.
                    float randomPoint = UnityEngine.Random.Range(0, totalPoint);
                    float applyPoint = 0.0f;
                    for (int loopIndex = 0; loopIndex < inList.Count; loopIndex++)
                    {
                        if (inList[loopIndex] > 0)
                        {
                            applyPoint += inList[loopIndex];

                            if (randomPoint <= applyPoint)
                            {
                                keyname = loopIndex;
                                break;
                            }
                        }
                    }
                }


            }
        }

        return keyname;
    }

    public static int GetValueInArray(int[] inArray, int inIndex)
    {
        int returnObj = 0;

        if (inArray == null || inArray.Length == 0)
            return returnObj;

        // The index is clamped into the array: for [10, 20, 30], index 5 reads 30 and -1 reads 10,
        // and a null or empty array gives 0.
        if (inArray.Length == 1)
            returnObj = inArray[0];
        else if (inArray.Length - 1 < inIndex)
            returnObj = inArray[inArray.Length - 1];
        else if (inIndex < 0)
            returnObj = inArray[0];
        else
            returnObj = inArray[inIndex];

        return returnObj;
    }

    public static float GetValueInArray(float[] inArray, int inIndex)
    {
        float returnObj = 0;

        if (inArray == null || inArray.Length == 0)
            return returnObj;

        // Same clamping as the int overload.
        if (inArray.Length == 1)
            returnObj = inArray[0];
        else if (inArray.Length - 1 < inIndex)
            returnObj = inArray[inArray.Length - 1];
        else if (inIndex < 0)
            returnObj = inArray[0];
        else
            returnObj = inArray[inIndex];

        return returnObj;
    }

    public static Color GetNGUIColor(int r, int g, int b, float a = 1.0f)
    {
        // Converts 0–255 channels to Unity's 0–1 range, while alpha is taken as already in 0–1;
        // for example, (255, 51, 0) gives (1, 0.2, 0).
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
    }

    public static void iTweenStop(GameObject inGameObject, string inTypeName = null)
    {
        if (inGameObject == null)
            return;

        // Components with a null or empty id are destroyed immediately first. The second
        // GetComponents call therefore sees only the rest, and iTween.Stop runs only when some
        // remain.
        iTween[] components = inGameObject.GetComponents<iTween>();
        foreach (iTween item in components)
        {
            if (item == null || item.id == null || item.id == string.Empty)
                GameObject.DestroyImmediate(item);
        }

        components = inGameObject.GetComponents<iTween>();
        if (components.Length > 0)
        {
            // With no type name, every tween on the object is stopped; otherwise the name is
            // passed on to iTween.Stop.
            if (string.IsNullOrEmpty(inTypeName))
                iTween.Stop(inGameObject);
            else
                iTween.Stop(inGameObject, inTypeName);
        }
        

    }

    public static string GetTimeString(int inSecound)
    {
        float floorValue = Mathf.Floor(inSecound);

        string result = null;

        // Formats whole seconds as minutes:seconds with two-digit seconds: 5 gives 0:05, 42 gives
        // 0:42 and 75 gives 1:15.
        if (inSecound < 10)
        {
            result = "0:0" + floorValue.ToString();
        }
        else if (inSecound < 60)
        {
            result = "0:" + floorValue.ToString();
        }
        else
        {
            float minues = Mathf.Floor(floorValue / 60.0f);
            int secound = (int)floorValue % 60;

            // N0 writes the minutes with no decimals, and with the current culture's group
            // separator once they reach 1000.
            result = minues.ToString("N0") + ":";
            if (secound < 10)
            {
                result += "0";
            }
            result += secound.ToString();

        }

        return result;
    }

    /// <summary>
    /// Inserts a comma every three digits counting from the right. Example: 1234567 gives
    /// 1,234,567, and -123456 gives -123,456.
    /// </summary>
    public static string GetCommaString(int inValue)
    {
        string intString = inValue.ToString();

        StringBuilder meg = new StringBuilder();

        // i is the last index, and j counts the characters already taken from the right. Before
        // the fourth, seventh and later characters a comma is prepended, unless that character is
        // the minus sign. For 1000, j reaches 3 at '1', so a comma goes in before it.
        for (int i = intString.Length - 1, j = 0; j <= i; j++)
        {
            int number = i - j;
            char t = intString[number];

            if (j % 3 == 0 && j != 0 && t != '-')
            {
                meg.Insert(0, ',');
            }

            meg.Insert(0, t);
        }

        return meg.ToString();
    }

    #region reflection
    /// <summary>
    /// Activator.Createinstance로 type모를때 리스트 생성방법.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static IList GetList(Type type)
    {
        // Builds List<type> at run time and returns it as a non-generic IList.
        return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
    
    #endregion

    public static IDictionary MakeTableForSelectKeyname(IList inTableList, string inKeyname, bool isShowDebugLog = false)
    {
        // Rows are grouped by the value of field inKeyname, public or not: rows whose field holds
        // 1, 2, 1 give {1: [row0, row2], 2: [row1]}.
        IDictionary returnObject = null;

        try
        {
            for (int mainLoopCount = 0; mainLoopCount < inTableList.Count; mainLoopCount++)
            {
                object row = inTableList[mainLoopCount];
                FieldInfo field = row.GetType().GetField(inKeyname, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                object value = field.GetValue(row);
                System.Type typeValue = value.GetType();

                if (returnObject == null)
                {
                    // The key type and the list element type come from the first row; a later row
                    // of another type, or with another key type, makes Add throw.
                    returnObject = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeValue, typeof(List<>).MakeGenericType(row.GetType())));
                }

                if (!returnObject.Contains(value))
                {
                    IList addDataList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(row.GetType()));
                    returnObject.Add(value, addDataList);
                }

                IList nowDataList = (IList)returnObject[value];

                if (nowDataList != null)
                {
                    nowDataList.Add(row);
                }
            }
        }
        catch (Exception exception)
        {
            // Any failure, such as a missing field, is logged, and the groups built so far are
            // returned; a null or empty list yields null.
            Debug.LogError(exception);
        }

        if (isShowDebugLog && returnObject != null)
        {
            // The debug output lists each key and, for every row in its group, the value of the
            // first field GetFields returns.
            System.Collections.ArrayList list = new System.Collections.ArrayList(returnObject.Keys);
            for (int loopIndex = 0; loopIndex < list.Count; loopIndex++)
            {
                object keyValue = list[loopIndex];
                IList dataList = (IList)returnObject[keyValue];

                Debug.Log("\tidx : " + loopIndex + ", keyname : " + keyValue);

                for (int dataLoopCount = 0; dataLoopCount < dataList.Count; dataLoopCount++)
                {
                    object lThis = dataList[dataLoopCount];

                    FieldInfo[] fieldList = lThis.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (fieldList == null || fieldList.Length == 0)
                        continue;

                    Debug.Log("\t\tidx_2 : " + dataLoopCount);
                    Debug.Log("\t\t" + fieldList[0].Name + " : " + fieldList[0].GetValue(lThis));
                }
            }
        }

        return returnObject;
    }
}
