using System;
using Xunit;

namespace Spreadsheet.Tests
{
    // Known figures of the worksheet functions these routines compute (NORMSDIST, NORMSINV,
    // BINOMDIST, CRITBINOM, HYPGEOMDIST, GAMMADIST, GAMMAINV, POISSON).
    public class StatisticsTests
    {
        [Theory]
        [InlineData(1.0, 0.841344746)]
        [InlineData(-1.96, 0.024997895)]
        [InlineData(0.0, 0.5)]
        [InlineData(6.0, 0.999999999)]
        [InlineData(-40.0, 0.0)]
        public void NormalCdfMatchesKnownValues(double x, double expected)
        {
            Assert.Equal(expected, NormalDistribution.NormalCdf(x), 9);
        }

        [Theory]
        [InlineData(0.975, 1.959963985)]
        [InlineData(0.05, -1.644853627)]
        public void NormalInverseMatchesKnownValuesAndInvertsTheCdf(double p, double expected)
        {
            double z = NormalDistribution.NormalInverseCdf(p);
            Assert.Equal(expected, z, 8);
            Assert.Equal(p, NormalDistribution.NormalCdf(z), 12);
        }

        [Fact]
        public void NormalInverseOfZeroAndOneIsInfinite()
        {
            Assert.Equal(double.NegativeInfinity, NormalDistribution.NormalInverseCdf(0.0));
            Assert.Equal(double.PositiveInfinity, NormalDistribution.NormalInverseCdf(1.0));
        }

        [Fact]
        public void BinomialDistribution()
        {
            Assert.Equal(0.1171875, DiscreteDistributions.BinomialProbability(3, 10, 0.5), 12);
            Assert.Equal(0.171875, DiscreteDistributions.BinomialCdf(3, 10, 0.5), 12);
            Assert.Equal(252.0, DiscreteDistributions.BinomialCoefficient(10, 5), 9);
            // CRITBINOM(6, 0.5, 0.75) = 4: the least count whose cumulative chance reaches 0.75.
            Assert.Equal(4.0, DiscreteDistributions.BinomialQuantile(6, 0.5, 0.75));
        }

        [Fact]
        public void HypergeometricDistribution()
        {
            Assert.Equal(0.363261094, DiscreteDistributions.HypergeometricProbability(1, 4, 8, 20), 9);
            // P(X <= 1) = P(0) + P(1) = 0.102167183 + 0.363261094.
            Assert.Equal(0.465428277, DiscreteDistributions.HypergeometricCdf(1, 4, 8, 20), 9);
        }

        [Fact]
        public void GammaFunctions()
        {
            Assert.Equal(24.0, LogGamma.Gamma(5.0), 9);
            // Gamma(-1/2) = -2 sqrt(pi): negative on (-1, 0).
            Assert.Equal(-2 * Math.Sqrt(Math.PI), LogGamma.Gamma(-0.5), 12);
            Assert.Equal(Math.Log(Math.Sqrt(Math.PI)), LogGamma.LogGamma2(0.5), 12);
            Assert.Equal(Math.Log(3628800.0), LogGamma.LogGamma2(11.0), 12);
            // GAMMADIST(10.00001131, 9, 2, TRUE) = 0.068094 and GAMMAINV back to the same x.
            Assert.Equal(0.068094, LogGamma.RegularizedGammaP(10.00001131 / 2, 9), 6);
            Assert.Equal(10.00001131, 2 * LogGamma.InverseRegularizedGammaP(0.0680936, 9), 4);
        }

        [Fact]
        public void PoissonProbability()
        {
            // POISSON(2, 5, FALSE) = e^-5 * 5^2 / 2!.
            Assert.Equal(0.084224337, LogGamma.PoissonProbability(2, 5.0), 9);
        }
    }

    public class DateValueTests
    {
        [Fact]
        public void SerialDaysOfBothDateSystems()
        {
            Assert.Equal(39448, DateValue.ToDayCount(2008, 1, 1, false));
            Assert.Equal(37986, DateValue.ToDayCount(2008, 1, 1, true));
            // The 1900 system keeps the leap day that 1900 never had: 29 Feb 1900 is serial 60.
            Assert.Equal(60, DateValue.ToDayCount(1900, 2, 29, false));
            Assert.Equal(61, DateValue.ToDayCount(1900, 3, 1, false));
            Assert.Equal(-1, DateValue.ToDayCount(2007, 2, 29, false));
            // 1 January 2008 was a Tuesday, day 3 counting from Sunday.
            Assert.Equal(3, DateValue.GetDayOfWeek(39448));
        }

        [Fact]
        public void SerialValueSplitsIntoDateAndTime()
        {
            var date = new DateValue();
            date.AssignDays(39448.75, false);
            Assert.Equal(2008, date.Year);
            Assert.Equal(1, date.Month);
            Assert.Equal(1, date.DayOfMonth);
            Assert.Equal(18, date.Hour);
            Assert.Equal(0, date.Minute);
            Assert.Equal(39448.75, date.FractionalDays, 9);
        }

        [Fact]
        public void TicksFollowTheCalendarAcrossTheMissingLeapDay()
        {
            Assert.Equal(new DateTime(2008, 1, 1).Ticks, DateValue.ToTicks(39448, false));
            Assert.Equal(new DateTime(1900, 1, 1).Ticks, DateValue.ToTicks(1, false));
            Assert.Equal(39448.5, DateValue.FromTicks(new DateTime(2008, 1, 1, 12, 0, 0).Ticks, false), 9);
            Assert.Equal(1.0, DateValue.FromTicks(new DateTime(1900, 1, 1).Ticks, false), 9);
        }
    }
}
