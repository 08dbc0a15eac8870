/*
 * Plain data holders for one level's layout, with no methods: goals as id and count pairs, a
 * two-dimensional Ele grid whose cells chain through next, and wall grids h_wall and v_wall.
 */
using System;

namespace Data
{
    public class Goal
    {
        public int id;
        public int num;
    }

    public class Ele
    {
        public int id;
        public Ele next;
    }

    public class Level
    {
        public int id;
        public String name;
        public int rule;
        public int step;
        public int scene_id;

        public System.Collections.Generic.List<Goal> goals;
        public int[] falls;         //发射方向配置

        public int row;
        public int col;

        public Ele[,] elements;
        public int[,] h_wall;

        public int vrow;
        public int vcol;

        public int[,] v_wall;
    }
}
