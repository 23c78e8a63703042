/*
 * Checks the lookup helpers against the fixture's place, unit and batch rows. It also checks that
 * GlobalDbData's code dictionaries hold the fixture values, which works only because they are
 * loaded after the fixture has written its rows.
 */
using Xunit;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// 地区、单位、批次的查询与代码表缓存。
    /// </summary>
    [Collection("Database")]
    public class LookupTests
    {
        [Fact]
        public void PlaceNameOfACityAndOfADistrict()
        {
            // A '1-' prefix marks a city id and a bare six-digit id a district; the name walks up
            // to the province.
            Assert.Equal("河南省-郑州市", CNodeKey.getPlaceNameByKey("1-4101"));
            Assert.Equal("河南省-郑州市-中原区", CNodeKey.getPlaceNameByKey("410102"));
        }

        [Fact]
        public void PlaceNameOfAProvinceAndOfAMunicipalitysDistrict()
        {
            Assert.Equal("河南省", CNodeKey.getPlaceNameByKey("0-41"));
            // Here the city name equals the province name, and it appears only once.
            Assert.Equal("北京市-东城区", CNodeKey.getPlaceNameByKey("110101"));
        }

        [Fact]
        public void PlaceNameOfAnUnknownIdIsEmpty()
        {
            Assert.Equal("", CNodeKey.getPlaceNameByKey("0-77"));
            Assert.Equal("", CNodeKey.getPlaceNameByKey("1-9999"));
            Assert.Equal("", CNodeKey.getPlaceNameByKey("999999"));
        }

        [Fact]
        public void UserUnitIsProvincialWhenItReports()
        {
            // The result follows the last value of the unit's T_sort4 row: 1 for id 11, 0 for id
            // 12.
            Assert.True(CUser.getuserPorC("u-province"));
            Assert.True(CUser.getuserPorC("u-report"));
            Assert.False(CUser.getuserPorC("u-county"));
        }

        [Fact]
        public void ProjectCodeOfAProvincialUnit()
        {
            Assert.Equal("Z07", CUser.getProjectCode("u-province"));
        }

        [Fact]
        public void ProjectCodeOfReportingNonReportingAndCityUnits()
        {
            Assert.Equal("D07", CUser.getProjectCode("u-report"));
            Assert.Equal("", CUser.getProjectCode("u-county"));
            Assert.Equal("007", CUser.getProjectCode("u-city"));
        }

        [Fact]
        public void BatchYearCodeAndNextSerialNumber()
        {
            Assert.Equal("24", CUser.getyearbybatchid("1"));
            Assert.Equal("B2024-1", CUser.getBatchcode("1"));
            // Batch 1 already holds a project numbered 0001, so the next number is 0002.
            Assert.Equal("0002", CUser.getSerial_Numbere("1"));
        }

        [Fact]
        public void SerialNumberOfABatchWithNoProject()
        {
            Assert.Equal("0001", CUser.getSerial_Numbere("3"));
        }

        [Fact]
        public void UnitNamesOfAKeyList()
        {
            // Keys are split on '/'. 1-4 maps through T_sort2 id 4 and 1-6-101-11 through T_sort4
            // id 11, and the names are joined by ','.
            Assert.Equal("郑州市,中原区农业局", CUser.getunitname("1-4/1-6-101-11"));
        }

        [Fact]
        public void UnitNameOfAnUnknownKeyIsTheKey()
        {
            Assert.Equal("1-6-101-99", CUser.getunitname("1-6-101-99"));
        }

        [Fact]
        public void HigherKeysOfAKeyList()
        {
            // Each key's third part is replaced by its T_sort3 higher id (101 to 102) and its
            // fourth part by its T_sort4 higher id (11 to 21, 12 to 22). Each result is followed
            // by '/'.
            Assert.Equal("1-6-102-21/1-6-102-22/", CUser.getHigherkeyList("1-6-101-11/1-6-101-12"));
        }

        [Fact]
        public void HigherKeyListKeepsAKeyWhoseHigherIdsAreUnknown()
        {
            Assert.Equal("1-6-999-11/", CUser.getHigherkeyList("1-6-999-11"));
        }

        [Fact]
        public void CodeTablesAreLoaded()
        {
            Assert.Equal("已完成", GlobalDbData.T_Parameter["Is_Finish"]["1"]);
            Assert.Equal("郑州市", GlobalDbData.T_sort2_CityIdName["4"]);
            Assert.Equal("中原区林业站", GlobalDbData.T_sort4_submitUnitIdName["12"]);
            Assert.Equal("102", GlobalDbData.T_sort3_DistrictIDHigher["101"]);
            Assert.Equal("21", GlobalDbData.T_sort4_IDHigher["11"]);
            Assert.Equal("Z07240002", GlobalDbData.T_project_GuidCode["g-2"]);
            Assert.Equal("0001", GlobalDbData.T_project_GuidPcNumber["g-3"]);
        }
    }
}
