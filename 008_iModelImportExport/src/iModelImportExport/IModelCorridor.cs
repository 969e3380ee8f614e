/*
 * Plain holders that link corridor instances into a tree. A corridor has corridor lines and
 * surfaces, a surface has ranges, and a range has surface lines. Corridor and surface lines point
 * back through LinearEntity to the alignment they follow. Each class only keeps the instance
 * passed in; its lists start empty and its links are filled in from outside.
 */
using System.Collections.Generic;
using Bentley.ECObjects.Instance;

namespace iModelImportExport
{
    class IModelCorridor
    {
        public IECInstance instance;

        public List<IModelCorridorLine> CorridorLines = new List<IModelCorridorLine>();

        public List<IModelCorridorSurface> Surfaces = new List<IModelCorridorSurface>();

        public IModelCorridor (IECInstance inst)
        {
            instance = inst;
        }

        public IModelAlignment MainEntity { get; set; } 
    }

    class IModelCorridorLine
    {
        public IECInstance instance;
        public IModelCorridorLine (IECInstance inst)
        {
            instance = inst;
        }

        public IModelAlignment LinearEntity { get; set; }
    }

    class IModelCorridorSurface
    {
        public IECInstance instance;
        public IModelCorridorSurface (IECInstance inst)
        {
            instance = inst;
        }
        public List<IModelSurfaceRange> SurfaceRanges = new List<IModelSurfaceRange>();
    }

    class IModelSurfaceRange
    {
        public IECInstance instance;

        public IModelSurfaceRange (IECInstance inst)
        {
            instance = inst;
        }

        public List<IModelSurfaceLine> SurfaceLines = new List<IModelSurfaceLine>();
    }

    class IModelSurfaceLine
    {
        public IECInstance instance;

        public IModelSurfaceLine (IECInstance inst)
        {
            instance = inst;
        }

        public IModelAlignment LinearEntity { get; set; }
    }
}
