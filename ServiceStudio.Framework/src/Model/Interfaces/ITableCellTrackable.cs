/*
 * Declares callback signatures for a table cell moving to a new row and column, and for a table
 * resize.
 */
namespace ServiceStudio.Model.Interfaces;

public delegate void TablePositionChanged<TValue>(TValue cell, int newRow, int newColumn);
public delegate void TableSizeChanged<TValue>();
