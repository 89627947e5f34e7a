using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MyPageCourseInfo
{
    public string[] CourseTypeCodeList;
    public static int GetBagItemStackAddValue(object a0) {  return default; }
    public static object GetEnableCourseType_1Day(System.Action<int> a0, object a1) {  return default; }
    public bool IsCourseType_Normal300;
    public static bool IsCourseType_Normal300_(int a0) {  return default; }
    public bool IsCourseType_Normal350;
    public static bool IsCourseType_Normal350_(int a0) {  return default; }
    public bool IsCourseType_Normal500;
    public static bool IsCourseType_Normal500_(int a0) {  return default; }
    public bool IsCourseType_Normal700;
    public static bool IsCourseType_Normal700_(int a0) {  return default; }
    public static bool IsCouseType_All_(int a0) {  return default; }
    public bool IsRequestError;
    public static System.Collections.IEnumerator Request(MyPageCourseInfo a0, object a1) {  return default; }
    public DateTime TimeLimit_Normal300;
    public DateTime TimeLimit_Normal500;
    public DateTime TimeLimit_Normal700;
    public static System.Collections.IEnumerator UpdateCourseInfo(System.Action<object> a0, UnityEngine.MonoBehaviour a1) {  return default; }
    public enum CourseType_
    {
        NONE_
    }
}
