/*
 * Unit tests for the Melvenex Math and Random helpers, imported under the aliases M and R.
 * Extension methods on TimeSpan, Rect, Bounds, List and Hashtable are tested too, along with
 * VectorDelta. The Math checks pin exact results, including edge cases such as division by zero
 * and negative or fractional factorials. The Random checks seed UnityEngine.Random so that each
 * run repeats, then test the ranges and spread over many samples.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using M = Melvenex.Math;
using R = Melvenex.Random;

public class LibraryTests
{
    [Fact]
    public void NormalizeAndSinNormalize()
    {
        // InverseNormalize gives 0.8 for 2 of 10. Normalize divides, so 1 by 0 is +infinity and 0
        // by 0 is NaN. SinNormalize peaks at half the range, so 5 of 10 gives 1, and is back to 0
        // at the end, while its inverse is 0 at the peak.
        Assert.Equal(0.8, M.InverseNormalize(2, 10), 5);
        Assert.True(float.IsPositiveInfinity(M.Normalize(1, 0)));
        Assert.True(float.IsNaN(M.Normalize(0, 0)));
        Assert.Equal(1, M.SinNormalize(5, 10), 5);
        Assert.Equal(0, M.SinNormalize(10, 10), 5);
        Assert.Equal(0, M.InverseSinNormalize(5, 10), 5);
    }

    [Fact]
    public void MapClampsToTargetRange()
    {
        // Maps linearly and then clamps: 5 in 0..10 gives 150, and inputs outside the range stick
        // at 100 or 200. An empty source range such as 3..3 gives the low end.
        Assert.Equal(150, M.Map(5, 0, 10, 100, 200), 4);
        Assert.Equal(200, M.Map(20, 0, 10, 100, 200), 4);
        Assert.Equal(100, M.Map(-5, 0, 10, 100, 200), 4);
        Assert.Equal(100, M.Map(7, 3, 3, 100, 200), 4);
    }

    [Fact]
    public void SignedClampMaxMin()
    {
        // These helpers compare magnitudes and give the result the first argument's sign, with
        // zero counting as positive. So MaxValue(3, -5) is 5, MinValue(-5, 3) is -3 and
        // ClampValue(-9, 1, 4) is -4.
        Assert.Equal(-2, M.ClampValue(-2, -1, -4));
        Assert.Equal(-4, M.ClampValue(-9, 1, 4));
        Assert.Equal(1, M.ClampValue(0.5f, 1, 4));
        Assert.Equal(2, M.ClampValue(0, 2, 4));
        Assert.Equal(-5, M.MaxValue(-5, 3));
        Assert.Equal(5, M.MaxValue(3, -5));
        Assert.Equal(-3, M.MinValue(-5, 3));
    }

    [Fact]
    public void Factorial()
    {
        // Zero and negative inputs give 1. A fractional input works down in steps of one, so 3.5 ×
        // 2.5 × 1.5 = 13.125. 25 still fits a double, and 25.5 throws.
        Assert.Equal(120, M.Factorial(5));
        Assert.Equal(1, M.Factorial(0));
        Assert.Equal(1, M.Factorial(-3));
        Assert.Equal(13.125, M.Factorial(3.5), 9);
        Assert.InRange(M.Factorial(25), 1.5511e25, 1.5512e25);
        Assert.Throws<Exception>(() => M.Factorial(25.5));
    }

    [Fact]
    public void AddVarianceRangeIsLopsided()
    {
        // Alternating variances of +0.5 and -0.5 on 100 stay between 100/1.5 ≈ 66.67 and 100 × 1.5
        // = 150. The range is therefore lopsided around 100, and both ends are reached.
        UnityEngine.Random.InitState(1);
        var a = Enumerable.Range(0, 2000).Select(i => R.AddVariance(100, i % 2 == 0 ? 0.5f : -0.5f)).ToList();
        Assert.All(a, v => Assert.InRange(v, 66.66f, 150f));
        Assert.True(a.Min() < 70 && a.Max() > 145);
    }

    [Fact]
    public void DirectionsAreUnitLength()
    {
        UnityEngine.Random.InitState(2);
        var quadrants = new HashSet<int>();
        for (int i = 0; i < 1000; i++)
        {
            Assert.Equal(1, R.NormalizedVector2().magnitude, 4);
            Assert.Equal(1, R.NormalizedVector3().magnitude, 4);
            Vector2 c = R.OnUnitCircle();
            Assert.Equal(1, c.magnitude, 4);
            // Forms a quadrant index from 0 to 3 out of the signs of x and y. Hitting all four
            // shows that the points cover the whole circle.
            quadrants.Add((c.x < 0 ? 1 : 0) + (c.y < 0 ? 2 : 0));
            Quaternion q = R.QuaternionRotation2D();
            // A 2D rotation turns only about z, so x and y are 0 and z² + w² is 1.
            Assert.True(q.x == 0 && q.y == 0);
            Assert.Equal(1, q.z * q.z + q.w * q.w, 4);
        }
        Assert.Equal(4, quadrants.Count);
    }

    [Fact]
    public void PointsInsideAndOnRectEdge()
    {
        UnityEngine.Random.InitState(3);
        // The rect runs from x 2 to 5 and from y 5 to 6.
        var r = new Rect(2, 5, 3, 1);
        int top = 0, bottom = 0, left = 0, right = 0;
        for (int i = 0; i < 4000; i++)
        {
            Vector2 p = R.PointInsideRect(r);
            Assert.InRange(p.x, 2f, 5f);
            Assert.InRange(p.y, 5f, 6f);
            p = R.PointOnRectEdge(r);
            // Edge points lie exactly on a side. Top and bottom are tested first, so corners count
            // there.
            if (p.y == 5f || p.y == 6f)
            {
                Assert.InRange(p.x, 2f, 5f);
                if (p.y == 6f) top++; else bottom++;
            }
            else
            {
                Assert.True(p.x == 2f || p.x == 5f, p.ToString());
                Assert.InRange(p.y, 5f, 6f);
                if (p.x == 5f) right++; else left++;
            }
        }
        // The horizontal sides make up 6 of the 8 units of perimeter, so about 3000 of 4000 points
        // land on them. They split evenly between top and bottom, and between left and right.
        Assert.InRange(top + bottom, 2800, 3200);
        Assert.InRange(top, bottom * 0.8, bottom * 1.25);
        Assert.InRange(left, right * 0.7, right * 1.4);
    }

    [Fact]
    public void PointInsideTransformSpreadsByScale()
    {
        UnityEngine.Random.InitState(4);
        // Points spread half the scale each way around the position, giving x 8..12, y 4..6 and z
        // -6..0. With true, z is always 0.
        var t = new Transform { position = new Vector3(10, 5, -3), localScale = new Vector3(4, 2, 6) };
        for (int i = 0; i < 500; i++)
        {
            Vector3 p = R.PointInsideTransform(t, false);
            Assert.InRange(p.x, 8f, 12f);
            Assert.InRange(p.y, 4f, 6f);
            Assert.InRange(p.z, -6f, 0f);
            Assert.Equal(0f, R.PointInsideTransform(t, true).z);
        }
    }

    /// <summary>
    /// Bucket edges: 89 minutes still reads 1 hour, 30 hours reads "1 days", 600 days reads one and
    /// a half years, and a negative span reads "---".
    /// </summary>
    [Theory]
    [InlineData(-1, "---")]
    [InlineData(1.5, "1 second ago")]
    [InlineData(2, "2 seconds ago")]
    [InlineData(60, "1 minute ago")]
    [InlineData(600, "10 minutes ago")]
    [InlineData(89 * 60, "1 hour ago")]
    [InlineData(5 * 3600, "5 hours ago")]
    [InlineData(30 * 3600, "1 days ago")]
    [InlineData(8 * 86400, "1 week ago")]
    [InlineData(21 * 86400, "3 weeks ago")]
    [InlineData(40 * 86400, "1 month ago")]
    [InlineData(100 * 86400, "3 months ago")]
    [InlineData(400 * 86400, "1 year ago")]
    [InlineData(600 * 86400, "1 and a half years ago")]
    [InlineData(1000 * 86400, "3 years ago")]
    public void FriendlyTimeSpan(double seconds, string expected)
    {
        Assert.Equal(expected, TimeSpan.FromSeconds(seconds).ToFriendlyString());
    }

    static void AssertRect(Rect r, float x, float y, float w, float h)
    {
        Assert.Equal(new[] { x, y, w, h }, new[] { r.x, r.y, r.width, r.height });
    }

    [Fact]
    public void RectBuildersAndProducts()
    {
        // The corner is the center minus half the size, so (5,5) with (4,2) gives (3,4). Product
        // scales position and size alike, by one factor, by separate x and y factors, or by a
        // Vector2.
        var r = RectExtensions.FromCenterAndSize(new Vector2(5, 5), new Vector2(4, 2));
        AssertRect(r, 3, 4, 4, 2);
        var b = r.ToBounds();
        Assert.True(b.center == new Vector3(5, 5, 0) && b.size == new Vector3(4, 2, 0));
        var s = new Rect(1, 2, 3, 4);
        AssertRect(RectExtensions.Product(s, 2), 2, 4, 6, 8);
        AssertRect(RectExtensions.Product(s, 2, 3), 2, 6, 6, 12);
        AssertRect(RectExtensions.Product(s, new Vector2(3, 2)), 3, 4, 9, 8);
    }

    [Fact]
    public void EncompasingRectCoversBoth()
    {
        // a gives xMin and yMax, b gives yMin and xMax; height must be positive.
        AssertRect(RectExtensions.EncompasingRect(new Rect(0, 0, 2, 2), new Rect(1, -1, 3, 2)), 0, -1, 4, 3);
    }

    [Fact]
    public void BoundsToRect()
    {
        var b = new Bounds(new Vector3(1, 2, 5), new Vector3(4, 6, 8));
        // Center (1,2,5) with size (4,6,8) gives an XY corner of (1-2, 2-3) = (-1,-1) at 4×6. XZ
        // uses z as the second axis, giving (1-2, 5-4) = (-1,1) at 4×8.
        AssertRect(b.ToRectXY(), -1, -1, 4, 6);
        AssertRect(b.ToRectXZ(), -1, 1, 4, 8);
    }

    [Fact]
    public void RemoveObjectsInListRemovesOnePerEntry()
    {
        // Each entry removes one matching item, the first left in the list. Two of the three 2s
        // go, and the absent 4 is ignored.
        var list = new List<int> { 1, 2, 2, 3, 2 };
        list.RemoveObjectsInList(new List<int> { 2, 2, 4 });
        Assert.Equal(new[] { 1, 3, 2 }, list);
    }

    [Fact]
    public void ShuffleKeepsItemsAndReachesEveryOrder()
    {
        var seen = new HashSet<string>();
        // 600 shuffles of three items must reach all 6 orders, and shuffling an empty list must
        // not throw.
        for (int i = 0; i < 600; i++)
        {
            var list = new List<int> { 0, 1, 2 };
            list.Shuffle();
            Assert.Equal(new[] { 0, 1, 2 }, list.OrderBy(x => x));
            seen.Add(string.Join(",", list));
        }
        Assert.Equal(6, seen.Count);
        new List<int>().Shuffle();
    }

    [Fact]
    public void HashtableTypedLookups()
    {
        // ContainsKey<T> needs the stored value's exact type and is false for a null value or a
        // null key. GetValueIfExists accepts subclasses and a null value, which leaves the default
        // of 0. On a mismatch or a missing key it leaves the ref unchanged.
        var ht = new Hashtable { ["s"] = "x", ["n"] = null, ["e"] = new ArgumentException() };
        Assert.True(ht.ContainsKey<string>("s"));
        Assert.False(ht.ContainsKey<object>("s"));
        Assert.False(ht.ContainsKey<Exception>("e"));
        Assert.False(ht.ContainsKey<string>("n"));
        Assert.False(ht.ContainsKey<string>(null));
        Assert.False(ht.ContainsKey<string>("missing"));

        int i = 5;
        Assert.False(ht.GetValueIfExists("s", ref i));
        Assert.False(ht.GetValueIfExists("missing", ref i));
        Assert.Equal(5, i);
        Assert.True(ht.GetValueIfExists("n", ref i));
        Assert.Equal(0, i);
        Exception e = null;
        Assert.True(ht.GetValueIfExists("e", ref e));
        Assert.IsType<ArgumentException>(e);
    }

    [Fact]
    public void VectorDeltaAngleInXZPlane()
    {
        // From (1,1,1) to (1,1,3) gives delta (0,0,2), a unit direction and magnitude 2. The angle
        // is measured in the XZ plane from +x, so +z is π/2, -x is π and -z is -π/2, and y is
        // ignored. Equal points give zeros.
        var d = new VectorDelta(new Vector3(1, 1, 1), new Vector3(1, 1, 3));
        Assert.True(d.delta == new Vector3(0, 0, 2) && d.direction == Vector3.forward);
        Assert.Equal(2, d.magnitude, 5);
        Assert.Equal(Math.PI / 2, d.angle, 5);
        Assert.Equal(Math.PI, new VectorDelta(Vector3.zero, new Vector3(-1, 7, 0)).angle, 5);
        Assert.Equal(-Math.PI / 2, new VectorDelta(Vector3.zero, new Vector3(0, 3, -1)).angle, 5);
        var z = new VectorDelta(Vector3.one, Vector3.one);
        Assert.True(z.direction == Vector3.zero && z.angle == 0 && z.magnitude == 0);

        // Built from Transforms, the delta uses their positions.
        var from = new Transform { position = new Vector3(2, 0, 0) };
        var to = new Transform { position = new Vector3(2, 0, 4) };
        var t = new VectorDelta(from, to);
        Assert.True(t.delta == new Vector3(0, 0, 4));
        Assert.Equal(Math.PI / 2, t.angle, 5);
    }
}
