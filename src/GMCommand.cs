/*
 * Parses debug console commands, and only while Constants.DEBUG is set. Input that starts with the
 * prefix is lowercased, split on spaces and sent to the map gate toggles or to gold, gem and rare
 * changes. It returns true when a prefixed command runs without an exception, unknown names
 * included, and false otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GMCommand
{
	private const string command_name = "@wx-";
	
	private const string command_openGate = "opengate";
	private const string command_closeGate = "closegate";
	
	private const string command_addGold = "addgold";
	private const string command_addGem = "addgem";
	private const string command_addRare = "addrare";
	
	static GMCommand instance;
	
	/// <summary>
	/// Created lazily on first access, with no locking.
	/// </summary>
	public static GMCommand Instance {
		get {
			if (instance == null) {
				instance = new GMCommand ();
			}
			return instance;
		}
	}
	
	static Dictionary<String, int> dk;
	
	public bool command (String command) {
		if (!Constants.DEBUG) {
			return false;
		}
		if (command == null) {
			return false;
		}
		// Lowercasing comes before matching, so "@WX-AddGold 50" works. Splitting on single spaces
		// means a doubled space adds an empty token.
		String[] cs = command.ToLower ().Trim ().Split (' ');
		command = cs [0];
		
		// An index of 0 means the first token begins with the prefix.
		if (command.IndexOf (command_name) == 0) {
			command = command.Substring (command_name.Length);
			try {
				switch (command) {
			
				case command_openGate:
					if (MapControler.instance != null) {
						MapControler.isShowAllPoint = true;
						MapControler.instance.reload ();
					}
					break;
				case command_closeGate:
					if (MapControler.instance != null) {
						MapControler.isShowAllPoint = false;
						MapControler.instance.reload ();
					}
					break;
				case command_addGold:
					// Amount commands need exactly one argument; a non-numeric amount makes
					// int.Parse throw, which the catch turns into false.
					if (cs.Length == 2) {
						GameService.Instance.ResouceService.changeGold (int.Parse (cs [1]));
					}
					break;
				case command_addGem:
					if (cs.Length == 2) {
						GameService.Instance.ResouceService.changeGem (int.Parse (cs [1]));
					}
					break;
				case command_addRare:
					if (cs.Length == 2) {
						GameService.Instance.ResouceService.changeRare (int.Parse (cs [1]));
					}
					break;
				}
			} catch (Exception e) {
				Debug.Log (e.Message);
				return false;
			}
			return true;
		}
		return false;
	}
}
