/*
 * Stores string properties under a combined key made of the object key, a dot and the property
 * name, and returns an empty string for any key never written.
 */
using System;
using System.Collections.Generic;
using com.solvaria;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro {
  public class dxPropertyBag {
    Dictionary<String, String> myValues = new Dictionary<String, String>();
    private String createKey(String objectKey, String key) {
      return objectKey+"."+key;
    }
    public void writeProperty(String objectKey,String key, String Value) {
      // Keys combine as object key, dot, name, so ("7","x") becomes "7.x"; writing the same pair
      // twice throws because Dictionary.Add rejects an existing key.
      myValues.Add(createKey(objectKey, key), Value);
    }
    public String readProperty(String objectKey,String key) {
      String k = createKey(objectKey, key);
      if (myValues.ContainsKey(k)) { return myValues[k]; }
      return "";
    }
  }
}
