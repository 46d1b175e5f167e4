/*
 * Holds a number string and a name string.
 */
using System;

public struct stAndroidAddress 
{
     public String number;
	 public String name;
}
