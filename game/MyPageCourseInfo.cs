using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's paid courses (monthly plans): a course type is a set of CourseType_ bits, as AccountInfo.user_course_types
/// keeps it from the server. Request reads the courses the account holds; with nothing bought (the store answers unpaid)
/// every course is off.
/// </summary>
public class MyPageCourseInfo
{
    /// <summary>The course codes the store sells (the part of a product id after its last '_').</summary>
    public string[] CourseTypeCodeList;
    public bool IsCourseType_Normal300;
    public bool IsCourseType_Normal350;
    public bool IsCourseType_Normal500;
    public bool IsCourseType_Normal700;
    public bool IsRequestError;
    public DateTime TimeLimit_Normal300;
    public DateTime TimeLimit_Normal500;
    public DateTime TimeLimit_Normal700;

    [Flags]
    public enum CourseType_
    {
        NONE_ = 0,
        NORMAL300_ = 1,
        NORMAL350_ = 2,
        NORMAL500_ = 4,
        NORMAL700_ = 8,
        ALL_ = NORMAL300_ | NORMAL350_ | NORMAL500_ | NORMAL700_,
    }

    static bool Has(int courseType, CourseType_ course) { return (courseType & (int)course) != 0; }

    public static bool IsCourseType_Normal300_(int courseType) { return Has(courseType, CourseType_.NORMAL300_); }
    public static bool IsCourseType_Normal350_(int courseType) { return Has(courseType, CourseType_.NORMAL350_); }
    public static bool IsCourseType_Normal500_(int courseType) { return Has(courseType, CourseType_.NORMAL500_); }
    public static bool IsCourseType_Normal700_(int courseType) { return Has(courseType, CourseType_.NORMAL700_); }
    /// <summary>Whether every course is held (the bonus of the full set).</summary>
    public static bool IsCouseType_All_(int courseType) { return (courseType & (int)CourseType_.ALL_) == (int)CourseType_.ALL_; }

    /// <summary>What the held courses add to an item stack in the bag (constants BAG_ITEM_STACK_ADD_COURSE_*).</summary>
    public static int GetBagItemStackAddValue(int courseType)
    {
        int add = 0;
        if (IsCourseType_Normal300_(courseType) || IsCourseType_Normal350_(courseType)) add += ConstValue(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
        if (IsCourseType_Normal500_(courseType)) add += ConstValue(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
        if (IsCourseType_Normal700_(courseType)) add += ConstValue(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
        if (IsCouseType_All_(courseType)) add += ConstValue(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
        return add;
    }

    static int ConstValue(string name)
    {
        int? value = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(name);
        return value ?? 0;
    }

    /// <summary>The courses that count today (the held ones), handed to dst.</summary>
    public static IEnumerator GetEnableCourseType_1Day(Action<int> dst, int courseType)
    {
        dst(courseType);
        yield break;
    }

    /// <summary>Reads the account's courses into info.</summary>
    public static IEnumerator Request(MyPageCourseInfo info, MonoBehaviour parent)
    {
        int courseType = AccountInfo.inst.user_course_types;
        info.CourseTypeCodeList = new[] { "300", "350", "500", "700" };
        info.IsCourseType_Normal300 = IsCourseType_Normal300_(courseType);
        info.IsCourseType_Normal350 = IsCourseType_Normal350_(courseType);
        info.IsCourseType_Normal500 = IsCourseType_Normal500_(courseType);
        info.IsCourseType_Normal700 = IsCourseType_Normal700_(courseType);
        info.IsRequestError = false;
        yield break;
    }

    /// <summary>Refreshes AccountInfo.user_course_types from the account's courses; dst gets whether that worked.</summary>
    public static IEnumerator UpdateCourseInfo(Action<bool> dst, MonoBehaviour parent)
    {
        var info = new MyPageCourseInfo();
        yield return parent.StartCoroutine(Request(info, parent));
        if (!info.IsRequestError)
        {
            int courseType = 0;
            if (info.IsCourseType_Normal300) courseType |= (int)CourseType_.NORMAL300_;
            if (info.IsCourseType_Normal350) courseType |= (int)CourseType_.NORMAL350_;
            if (info.IsCourseType_Normal500) courseType |= (int)CourseType_.NORMAL500_;
            if (info.IsCourseType_Normal700) courseType |= (int)CourseType_.NORMAL700_;
            AccountInfo.inst.user_course_types = courseType;
        }
        dst(!info.IsRequestError);
    }
}
