/*
 * Plain record of a user's party: its IDs, type, master and four member seat values.
 */
using System;
public class PartyData
{
    public Int32 user_party_id {get;set;}
    public Int32 user_party_no {get;set;}
    public Int32 user_party_master_id {get;set;}
    public Int32 user_party_type {get;set;}
    public Int32 user_party_member_seat1 {get;set;}
    public Int32 user_party_member_seat2 {get;set;}
    public Int32 user_party_member_seat3 {get;set;}
    public Int32 user_party_member_seat4 {get;set;}
}
