/*
 * Declares a callback that receives a file path to act on.
 */
using UnityEngine;


public delegate void FileExecuteHandle(string filePath);
