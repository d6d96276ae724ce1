/*
 * Holds four tables of float multipliers, buff and debuff pairs for accuracy and for skills. Each
 * table has seven entries for indexes 0 to 6, and each holds 0 at index 0.
 */
using UnityEngine;

public static class BuffTables {

    public static float[] AccuracyBuffTable =      new float[] { 0.00f, 0.33f, 0.67f, 1.00f, 1.33f, 1.67f, 2.00f };
    public static float[] AccuracyDeBuffTable =    new float[] { 0.00f, 0.25f, 0.40f, 0.50f, 0.57f, 0.62f, 0.67f };
    public static float[] SkillsBuffTable = new float[] { 0.0f, 0.5f, 1f, 1.5f, 2f, 2.5f, 3 };
    public static float[] SkillsDeBuffTable = new float[] { 0f, 0.33f, 0.50f, 0.60f, 0.67f, 0.71f, 0.75f };

}
