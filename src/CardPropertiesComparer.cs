/*
 * Orders cards by ascending Id for sorting and binary search, placing null before any card and
 * treating two nulls as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardPropertiesComparer : IComparer<CardProperties>
{
    public int Compare(CardProperties x, CardProperties y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                // Two cards with the same Id compare as equal.
                return x.Id.CompareTo(y.Id);
            }
        }
    }
}
