/*
 * Implements a 3x3 affine transform for 2D points in row-vector form: (x, y) maps to x*a[0,0] +
 * y*a[1,0] + a[2,0] and x*a[0,1] + y*a[1,1] + a[2,1], so the translation sits in the bottom row.
 * Each interface member is an explicit implementation that forwards to a public IMatrix_ method,
 * so either can be called. setUnity, setTranslate, setScale and the rotate setters overwrite the
 * whole 3x3 block in place, while clone, getMatrix and multiply hand out new arrays.
 */
using System;
using com.solvaria.openBELNONOR.common;
using IMatrix = com.solvaria.interfaces.IMatrix;
using IRectangle = com.solvaria.interfaces.IRectangle;

namespace ZalraTro
{

public class matrix : com.solvaria.interfaces.IMatrix {

	/// <summary>
	/// The parameterless constructor replaces this with a 3x3 array, and every method here uses
	/// only indices 0 to 2.
	/// </summary>
	private double[,] a = new double[4, 4] ;


	public matrix(double[,] a) {
        // Keeps the caller's array itself, so later changes to it show in this matrix; clone and
        // multiply pass fresh arrays here.
        this.a = a;
    }

    private void Class_Initialize_Renamed()
    {
        // Starts as all zeros, so a new matrix maps every point to (0, 0) until a set method runs.
        a = new double[3, 3];
    }
    public matrix()
    {
        Class_Initialize_Renamed();
    }

    /// <summary>
    /// Example: after setTranslate(5, 7), computeX(1, 2) = 1*1 + 0*2 + 5 = 6.
    /// </summary>
    public double IMatrix_computeX(double x, double y)
    {
        //a[0,0], a[1,0],         0
        //a[0,1], a[1,1],         0
        //  dx ,    dy , 1
        return a[0, 0] * x + a[1, 0] * y + a[2, 0];
    }

    double IMatrix.computeX(double x, double y)
    {
        return IMatrix_computeX(x, y);
    }

    public double IMatrix_computeY(double x, double y)
    {
        return a[0, 1] * x + a[1, 1] * y + a[2, 1];
    }

    double IMatrix.computeY(double x, double y)
    {
        return IMatrix_computeY(x, y);
    }

    public com.solvaria.interfaces.IMatrix IMatrix_clone()
    {
        // Array Clone copies the doubles, so the returned matrix is independent of this one.
        return new matrix((double[,])a.Clone());
    }

    com.solvaria.interfaces.IMatrix IMatrix.clone()
    {
        return IMatrix_clone();
    }

    double IMatrix.Element(int row, int col)
    {
        // Indices outside the array's bounds throw IndexOutOfRangeException.
        return a[row, col];
    }

    void IMatrix.setElement(int row, int col, double val)
    {
        a[row, col] = val;
    }

    public void IMatrix_setUnity()
    {
        a[0, 0] = 1;
        a[0, 1] = 0;
        a[0, 2] = 0;
        a[1, 0] = 0;
        a[1, 1] = 1;
        a[1, 2] = 0;
        a[2, 0] = 0;
        a[2, 1] = 0;
        a[2, 2] = 1;
    }

    void IMatrix.setUnity() { IMatrix_setUnity();}

    public bool IsUnity
    {
        get
        {
            // Exact comparison, so setRotate(360), whose sine comes out as a tiny nonzero value,
            // does not count as unity.
            if ((a[0, 0] == 1) && (a[0, 1] == 0) && (a[0, 2] == 0) && (a[1, 0] == 0) && (a[1, 1] == 1) && (a[1, 2] == 0) && (a[2, 0] == 0) && (a[2, 1] == 0) && (a[2, 2] == 1))
                return true;
            else
                return false;
        }
    }

     public void IMatrix_setTranslate(double dx, double dy)
    {

        a[0, 0] = 1;
        a[0, 1] = 0;
        a[0, 2] = 0;

        a[1, 0] = 0;
        a[1, 1] = 1;
        a[1, 2] = 0;

        // The bottom row holds the offset, e.g. setTranslate(5, 7) then computeY(1, 2) = 2 + 7 =
        // 9.
        a[2, 0] = dx;
        a[2, 1] = dy;
        a[2, 2] = 1;
    }

    void IMatrix.setTranslate(double dx, double dy) { IMatrix_setTranslate(dx, dy); }

    public void IMatrix_setScale(double sx, double sy)
    {
        a[0, 0] = sx;
        a[0, 1] = 0;
        a[0, 2] = 0;

        a[1, 0] = 0;
        a[1, 1] = sy;
        a[1, 2] = 0;

        a[2, 0] = 0;
        a[2, 1] = 0;
        a[2, 2] = 1;

    }

    void IMatrix.setScale(double sx, double sy) { IMatrix_setScale(sx, sy); }

    public void IMatrix_setRotate(float angleDegrees)
    {
        double angleRadians = 0.0;
        // Converts degrees to radians; then x' = cos*x - sin*y and y' = sin*x + cos*y, so 90 maps
        // (1, 0) to about (0, 1).
        angleRadians = angleDegrees * Math.PI / 180.0;
        a[0, 0] = Math.Cos(angleRadians);
        a[0, 1] = Math.Sin(angleRadians);
        a[0, 2] = 0;

        a[1, 0] = -Math.Sin(angleRadians);
        a[1, 1] = Math.Cos(angleRadians);
        a[1, 2] = 0;

        a[2, 0] = 0;
        a[2, 1] = 0;
        a[2, 2] = 1;

    }

    void IMatrix.setRotate(float angleDegrees) { IMatrix_setRotate(angleDegrees); }

    public void IMatrix_setRotateSpecial(int orientation)
    {
        // The right angles get exact 0 and ±1 entries where setRotate would leave rounding
        // residue, e.g. cos 90° ≈ 6e-17; case 90 otherwise equals setRotate(90).
        switch (orientation)
        {
            case 0:
                {
                    a[0, 0] = 1;
                    a[0, 1] = 0;
                    a[0, 2] = 0;

                    a[1, 0] = 0;
                    a[1, 1] = 1;
                    a[1, 2] = 0;

                    a[2, 0] = 0;
                    a[2, 1] = 0;
                    a[2, 2] = 1;

                    break;
                }

            case 90:
                {
                    a[0, 0] = 0;
                    a[0, 1] = 1;
                    a[0, 2] = 0;

                    a[1, 0] = -1;
                    a[1, 1] = 0;
                    a[1, 2] = 0;

                    a[2, 0] = 0;
                    a[2, 1] = 0;
                    a[2, 2] = 1;

                    break;
                }

            case 180:
                {
                    a[0, 0] = -1;
                    a[0, 1] = 0;
                    a[0, 2] = 0;

                    a[1, 0] = 0;
                    a[1, 1] = -1;
                    a[1, 2] = 0;

                    a[2, 0] = 0;
                    a[2, 1] = 0;
                    a[2, 2] = 1;

                    break;
                }
            case 270:
                {
                    a[0, 0] = 0;
                    a[0, 1] = -1;
                    a[0, 2] = 0;

                    a[1, 0] = 1;
                    a[1, 1] = 0;
                    a[1, 2] = 0;

                    a[2, 0] = 0;
                    a[2, 1] = 0;
                    a[2, 2] = 1;

                    break;
                }
            default:
                {
                    // Any other angle, e.g. 45, takes the trigonometric path.
                    IMatrix_setRotate(orientation);
                    break;
                }
        }
    }

    void IMatrix.setRotateSpecial(int orientation) { IMatrix_setRotateSpecial(orientation); }

    public double[,] IMatrix_getMatrix()
    {
        return (double[,])a.Clone();
    }

    double[,] IMatrix.getMatrix()
    {
        return IMatrix_getMatrix();
    }

    public com.solvaria.interfaces.IMatrix IMatrix_multiply(com.solvaria.interfaces.IMatrix multiplyWith)
    {
        double[,] m = new double[3, 3];
        double[,] mat = new double[3, 3];

        mat = (double[,])multiplyWith.getMatrix().Clone();

        // The product is this times multiplyWith; with row vectors that applies this transform
        // first and multiplyWith second, e.g. rotate.multiply(translate) turns a point and then
        // shifts it.
        m[0, 0] = a[0, 0] * mat[0, 0] + a[0, 1] * mat[1, 0] + a[0, 2] * mat[2, 0];
        m[0, 1] = a[0, 0] * mat[0, 1] + a[0, 1] * mat[1, 1] + a[0, 2] * mat[2, 1];
        m[0, 2] = a[0, 0] * mat[0, 2] + a[0, 1] * mat[1, 2] + a[0, 2] * mat[2, 2];

        m[1, 0] = a[1, 0] * mat[0, 0] + a[1, 1] * mat[1, 0] + a[1, 2] * mat[2, 0];
        m[1, 1] = a[1, 0] * mat[0, 1] + a[1, 1] * mat[1, 1] + a[1, 2] * mat[2, 1];
        m[1, 2] = a[1, 0] * mat[0, 2] + a[1, 1] * mat[1, 2] + a[1, 2] * mat[2, 2];

        m[2, 0] = a[2, 0] * mat[0, 0] + a[2, 1] * mat[1, 0] + a[2, 2] * mat[2, 0];
        m[2, 1] = a[2, 0] * mat[0, 1] + a[2, 1] * mat[1, 1] + a[2, 2] * mat[2, 1];
        m[2, 2] = a[2, 0] * mat[0, 2] + a[2, 1] * mat[1, 2] + a[2, 2] * mat[2, 2];

        // Neither operand changes; the result owns the new array.
        return new matrix(m);
    }

    com.solvaria.interfaces.IMatrix IMatrix.multiply(com.solvaria.interfaces.IMatrix multiplyWith)
    {
        return IMatrix_multiply(multiplyWith);
    }

    public string IMatrix_toString()
    {
         string ret = "";
            int r = 0,c = 0;

            // Writes row r as a[r, 0..2], so the translation appears on the last line.
            for (r = 0; r <= 2; r++)
            {
                ret += "[";
                for (c = 0; c <= 2; c++)
                {

                    ret += BELNONORConverter.ToString(a[r,c]) + " ";
                }

                ret += "]\r\n";

            }

            return ret;
    }

    string IMatrix.toString()
    {
        return IMatrix_toString();
    }

    public com.solvaria.interfaces.IRectangle IMatrix_getBOXRECT(double x, double y, double width, double height)
    {
        // Only the two given corners are transformed: under setScale(2, 2) the box (1, 1, 3, 4)
        // gives (2, 2) and (8, 10), while under setRotateSpecial(180) it gives (-1, -1) and (-4,
        // -5), so the first corner is not always the smaller one.
        double ulx = 0;
        double uly = 0;
        double lrx = 0;
        double lry = 0;

        //upper left
        ulx = this.IMatrix_computeX(x,y);
        uly = this.IMatrix_computeY(x,y);


        //lower right
        lrx = this.IMatrix_computeX(x + width, y + height);
        lry = this.IMatrix_computeY(x + width, y + height);

        return new dxRECT(ulx, uly, lrx, lry);

    }

    IRectangle IMatrix.getBOXRECT(double x, double y, double width, double height) { return IMatrix_getBOXRECT(x, y, width, height); }
	}


}
